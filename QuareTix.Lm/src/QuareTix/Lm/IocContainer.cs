using ProgressViews;
using QuareTix.Lm.Views;
using SetupDialogs;
using StructureMap;
using IMessageView = Messages.IMessageView;
using IProgressView = Progress.IProgressView;
using IShell = Dialogs.IDialogView;
using IWebView = Help.IUrlDialogView;

namespace QuareTix.Lm
{
    /// <summary>
    /// Wires the licence manager: the providers, the stores, the registration process and the views
    /// </summary>
    internal class IocContainer
    {
        private Container _container;

        public void Initialize()
        {
            Initialize(null);
        }

        public void Initialize(CpConfiguration configuration)
        {
            _container = new Container(c =>
            {
                if (configuration != null)
                {
                    c.For<CpConfiguration>().Use(configuration);
                }
                c.For<ITimeService>().Use<TimeService>();
                c.For<ILicFile>().Use<LicFile>();
                c.For<ISecretStore>().Use<SecretStore>();
                c.For<IHardware>().Use<Hardware>();
                c.For<IFullVersion>().Use<FullVersion>();
                c.For<ITestVersion>().Use<TestVersion>();
                c.For<IRegistrationProcess>().Use<RefusingRegistrationProcess>().Singleton();
                c.For<IShell>().Use<MainForm>().Singleton();
                c.For<IUserDataView>().Use<UserDataView.UserDataView>().Singleton();
                c.For<IProgressView>().Use<ProgressPanel>().Singleton();
                c.For<IMessageView>().Use<MessageView>().Singleton();
                c.For<IWebView>().Use<WebView>().Singleton();
                c.For<ICpManager>().Use<CpManager>().Singleton();
            });
        }

        public T Resolve<T>()
        {
            return _container.GetInstance<T>();
        }
    }
}

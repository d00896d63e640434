using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using QuareTix.MeteoSyn.Api;
using QuareTix.MeteoSyn.Api.Helper;
using QuareTix.MeteoSyn.Infrastructure;

namespace QuareTix.MeteoSyn
{
    /// <summary>
    /// The program's main window (MessageBoxHelper finds it by this full type name): one tab per
    /// presenter, OK and Cancel that hand the selection to the host program, help and a status line.
    /// </summary>
    public partial class MeteoSynShell : Form
    {
        private readonly MeteoSynConfig _config;
        private readonly TabControl TabControl = new TabControl { Name = "TabControl", Dock = DockStyle.Fill };
        private readonly Panel BottomPanel = new Panel { Name = "BottomPanel", Dock = DockStyle.Bottom, Height = 40 };
        private readonly Button btnOk = new Button { Name = "btnOk", Text = "OK", Enabled = false, Width = 90 };
        private readonly Button btnCancel = new Button { Name = "btnCancel", Text = "Abbrechen", Width = 90 };
        private readonly Button btnHelp = new Button { Name = "btnHelp", Text = "?", Width = 30 };
        private readonly Label SmallLabelStatus = new Label { Name = "SmallLabelStatus", AutoSize = false };
        private readonly List<KeyValuePair<TabPage, IPresenter>> _tabs = new List<KeyValuePair<TabPage, IPresenter>>();
        private ICompositionRoot _root;
        private IMeteoSynApi _api;
        private WebHelper _webHelper;
        private Location _selected;
        private string _helpId;
        private bool _inHelp;
        private bool _confirmed;

        public MeteoSynShell(MeteoSynConfig config)
        {
            _config = config;
            Text = "MeteoSyn";
            Name = "MeteoSynShell";
            ClientSize = new Size(1000, 700);
            StartPosition = FormStartPosition.CenterScreen;
            CancelButton = btnCancel;
            BottomPanel.Controls.AddRange(new Control[] { SmallLabelStatus, btnHelp, btnOk, btnCancel });
            BottomPanel.Resize += (s, e) => LayoutBottomPanel();
            Controls.Add(TabControl);
            Controls.Add(BottomPanel);
            LayoutBottomPanel();
            btnOk.Click += (s, e) => Confirm();
            btnCancel.Click += (s, e) => Close();
            btnHelp.Click += (s, e) => ShowHelp(_helpId);
            Load += (s, e) => Initialize();
        }

        private void LayoutBottomPanel()
        {
            btnCancel.Location = new Point(BottomPanel.Width - btnCancel.Width - 10, 8);
            btnOk.Location = new Point(btnCancel.Left - btnOk.Width - 10, 8);
            btnHelp.Location = new Point(btnOk.Left - btnHelp.Width - 10, 8);
            SmallLabelStatus.SetBounds(10, 12, Math.Max(0, btnHelp.Left - 20), 20);
        }

        private void Initialize()
        {
            // The models read the UI culture (e.g. the country names' column), so it is set first.
            var culture = ConfigurationHelper.GetGuiLanguage();
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;

            // ReactiveUI.WinForms is not at hand: the view models' main-thread work goes to this window's thread.
            ReactiveUI.RxApp.MainThreadScheduler = new System.Reactive.Concurrency.SynchronizationContextScheduler(SynchronizationContext.Current);
            // A first start has no data folder yet; the API copies the master database into it.
            System.IO.Directory.CreateDirectory(_config.DataDir);
            _root = new MeteoSynIocContainer(_config);
            _root.Initialize();
            try
            {
                _api = _root.Resolve<IMeteoSynApi>();
            }
            catch (Exception ex)
            {
                // No master or user database, or no Meteonorm: nothing to show.
                MessageBoxHelper.ShowErrorMessageBox((ex.InnerException ?? ex).Message, Properties.Resources.RS_Fehler, this);
                Close();
                return;
            }

            RegisterEvents();
            CheckDatabaseOnStart();

            var countryModel = _root.Resolve<ICountryModel>();
            countryModel.SetSelectedCountryHolder(_api.GetSelectedCountry());
            var citiesModel = _root.Resolve<ICitiesModel>();
            citiesModel.SetSelectedLocationHolder(_api.GetSelectedLocation());
            _selected = citiesModel.SelectedLocationHolder;
            btnOk.Enabled = _selected != null;
            // The presenters need a station to compare with; the first of the country stands in
            // until the user selects one (OK stays disabled meanwhile).
            if (citiesModel.SelectedLocationHolder == null && countryModel.SelectedCountryHolder != null)
                citiesModel.SelectedLocationHolder = citiesModel.GetCitiesFor(countryModel.SelectedCountryHolder.wmo3).Find(l => true);

            _webHelper = _root.Resolve<WebHelper>();
            AddTabs();
            JoinCreateLocationDialog();

            GuiConfigurator.Instance.ConfigureControls(this);
            TabControl.SelectedIndexChanged += (s, e) => ShowSelectedTab();
            var opener = _tabs.FindIndex(t => t.Key.Name == _api.GetProgramOpener());
            if (opener > 0) TabControl.SelectedIndex = opener;
            else ShowSelectedTab();
        }

        /// <summary>
        /// One tab per presenter; each view is hidden through HideViewsMessage when another tab is shown.
        /// </summary>
        private void AddTabs()
        {
            var list = _root.Resolve<ListPresenter>();
            list.AllowInterpolation(_config.Interpolation);
            AddTab("List", "Liste", "560", list);
            var map = _root.Resolve<GMapPresenter>();
            map.AllowInterpolation(_config.Interpolation);
            AddTab("Map", "Karte", "550", map);
            AddTab("Import", "Import", "570", _root.Resolve<WbvImportPresenter>());
        }

        private void AddTab(string name, string text, string helpId, IPresenter presenter)
        {
            var page = new TabPage(text) { Name = name, Tag = helpId };
            TabControl.TabPages.Add(page);
            presenter.SetParent(page);
            MessageBus<HideViewsMessage>.Instance.MessageReceiver += presenter.HideView;
            _tabs.Add(new KeyValuePair<TabPage, IPresenter>(page, presenter));
        }

        private void ShowSelectedTab()
        {
            var tab = _tabs[TabControl.SelectedIndex];
            MessageBus<HideViewsMessage>.Instance.SendMessage(this, new HideViewsMessage());
            _helpId = (string)tab.Key.Tag;
            _api.SetProgramOpener(tab.Key.Name);
            tab.Value.ShowView();
        }

        private void RegisterEvents()
        {
            DomainEvents.Register<Notice>(n => OnUiThread(() => SmallLabelStatus.Text = n.Message));
            DomainEvents.Register<SplashMessage>(n => OnUiThread(() => SmallLabelStatus.Text = n.Message));
            DomainEvents.Register<ErrorOccured>(n => MessageBoxHelper.ShowErrorMessageBox(n.Message, Properties.Resources.RS_Fehler));
            DomainEvents.Register<LocationIsSelected>(n => OnUiThread(() =>
            {
                _selected = n.Location;
                btnOk.Enabled = _selected != null;
            }));
            DomainEvents.Register<SetHelpId>(n => _helpId = n.Id);
            DomainEvents.Register<ShowHelpId>(n => OnUiThread(() => ShowHelp(n.Id)));
            MessageBus<NotBusyMessage>.Instance.MessageReceiver += OnNotBusy;
        }

        private void OnNotBusy(object sender, MessageBusEventArgs<NotBusyMessage> e)
        {
            OnUiThread(() => UseWaitCursor = false);
        }

        /// <summary>
        /// WebHelper raises ShowHelpId itself, so a help page asked for while one opens is not opened twice.
        /// </summary>
        private void ShowHelp(string id)
        {
            if (_inHelp || string.IsNullOrEmpty(id)) return;
            _inHelp = true;
            try
            {
                _webHelper.ShowContextHelp(id);
            }
            finally
            {
                _inHelp = false;
            }
        }

        private void OnUiThread(Action action)
        {
            if (IsDisposed) return;
            if (InvokeRequired) BeginInvoke(action);
            else action();
        }

        private void Confirm()
        {
            // A station of the master database gets its weather file made here (null: it could not be made).
            _api.WriteSelectedLocation(_api.GetLocation(new LocationName { ID = _selected.ID, Name = _selected.Name }) ?? _selected);
            _api.SetLastSelectionOk();
            _confirmed = true;
            Close();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (!_confirmed && _api != null) _api.SetLastSelectionFalse();
            DomainEvents.ClearCallbacks();
            MessageBus<NotBusyMessage>.Instance.MessageReceiver -= OnNotBusy;
            foreach (var tab in _tabs) MessageBus<HideViewsMessage>.Instance.MessageReceiver -= tab.Value.HideView;
            base.OnFormClosed(e);
        }

        /// <summary>
        /// The start-up health scan and the database check (MeteoSynShell.DatabaseCheck.cs).
        /// </summary>
        partial void CheckDatabaseOnStart();

        /// <summary>
        /// The create-location dialog behind the views' "new" buttons.
        /// </summary>
        partial void JoinCreateLocationDialog();
    }
}

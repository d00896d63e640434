// Stand-in for the licence registration server (CpConfiguration.RegistrationServer), which can't be had here.
// It is compiled into QuareTix.Lm (linked by QuareTix.Lm/QuareTix.Lm.csproj) as the IRegistrationProcess.
// It always refuses: a registration ends in NotOnlineEvent, a release of the serial number in
// DeregistrationErrorEvent, and a licence update gets no answer, so the stored licence stays as it is.
// It never sends RegisteredEvent, UnRegisteredEvent or UpdateLicenseEvent.

// ReSharper disable once CheckNamespace
namespace QuareTix.Lm
{
    internal class RefusingRegistrationProcess : IRegistrationProcess
    {
        private readonly CpConfiguration _configuration;

        public RefusingRegistrationProcess(CpConfiguration configuration)
        {
            _configuration = configuration;
        }

        private string Refusal
        {
            get { return "No registration server: " + _configuration.RegistrationServer; }
        }

        public void Register(UserData registration)
        {
            EventAggregator.Instance.Publish(new NotOnlineEvent(Refusal));
        }

        public void UnRegister(UserData registration)
        {
            EventAggregator.Instance.Publish(new DeregistrationErrorEvent(ErrorStatus.CantConnectToServer, Refusal));
        }

        public void UpdateLicense(UserData userData)
        {
        }

        public void CancelPendingCalls()
        {
        }

        public void UpdateLicenseAndWait(UserData userData)
        {
        }
    }
}

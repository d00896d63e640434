/*
 * Wraps a license facade resolved from a container behind a COM-visible provider, and several
 * calls turn exceptions into fallback results. The configuration constructor, or the parameterless
 * constructor followed by Init, builds the container and resolves the facade; every license method
 * then delegates to that facade. Register subscribes three event types on the shared aggregator,
 * each of whose handlers sets one reset event, then waits up to five seconds for a signal before
 * reading the license state silently.
 */
using System;
using System.Runtime.InteropServices;

namespace QuareTix.Lm {
    [ComVisible(true)]
    public class LicenseManager : ILicenseProvider, IDisposable {
        private readonly IocContainer _ioc;
        private ICpManager _facade;
        /// <summary>
        /// Set by any registration event handler; Register resets it and then blocks on it.
        /// </summary>
        readonly System.Threading.ManualResetEvent _registerEvent;

        public LicenseManager(CpConfiguration configuration) {
            _ioc = new IocContainer();
            _registerEvent = new System.Threading.ManualResetEvent(false);
            Init(configuration);
        }

        /// <summary>
        /// Leaves the facade unset, so Init(string) must run before any license method; until then
        /// the non-catching calls throw and the catching ones return their fallbacks.
        /// </summary>
        public LicenseManager() {
            _ioc = new IocContainer();
            _registerEvent = new System.Threading.ManualResetEvent(false);
        }

        public void Init(string progName) {
            var conf = new CpConfiguration(progName);
            Init(conf);
        }

        internal LicenseManager(IocContainer ioc) {
            _ioc = new IocContainer();
            _registerEvent = new System.Threading.ManualResetEvent(false);
            _ioc = ioc;
            _ioc.Initialize();
            _facade = _ioc.Resolve<ICpManager>();
        }

        /// <summary>
        /// If initialization or resolution throws, the exception is swallowed and the facade keeps
        /// its previous value, which after the parameterless constructor is null.
        /// </summary>
        private void Init(CpConfiguration c) {
            try {
                _ioc.Initialize(c);
                _facade = _ioc.Resolve<ICpManager>();
            } catch (Exception ex) {
                LogEx(ex);
            }
        }

        private static void LogEx(Exception c) {
            if (c == null) {
                _ = string.Empty;
                return;
            }

            _ = c.Message + c.StackTrace;
        }

        /// <inheritdoc />
        public LicenseValues Validate() => _facade.Validate();

        /// <inheritdoc />
        public LicenseValues ValidateSilent() {
            try {
                return _facade.ValidateSilent();
            } catch (Exception ex) {
                LogEx(ex);
                // Any failure gives the caller an unregistered result instead of an exception.
                return LicenseValues.CreateUnregistered();
            }
        }

        /// <inheritdoc />
        public LicenseValues ValidateWithGui() {
            try {
                return _facade.ValidateWithGui();
            } catch (Exception ex) {
                LogEx(ex);
                return LicenseValues.CreateUnregistered();
            }
        }

        /// <inheritdoc />
        public LicenseValues ShowRegistrationForm() => _facade.ShowRegistrationForm();

        /// <inheritdoc />
        public bool UnRegister(bool all = false) {
            try {
                return _facade.UnRegister(all);
            } catch (Exception ex) {
                // Any failure is reported as false, the same value as an unregistration that did
                // not succeed.
                LogEx(ex);
                return false;
            }
        }

        /// <summary>
        /// Either a completed registration or a running trial counts as licensed, and any exception
        /// gives false.
        /// </summary>
        internal bool IsLicensed() {
            try {
                var licenseValues = _facade.ValidateSilent();
                return licenseValues.Registered || licenseValues.IsInTrialTime;
            } catch (Exception ex) {
                LogEx(ex);
                return false;
            }
        }

        /// <inheritdoc />
        public LicenseValues Register(UserData userData) {
            // Resetting before subscribing stops a signal left over from an earlier call from
            // ending this wait at once.
            _registerEvent.Reset();
            EventAggregator.Instance.Subscribe<ErrorEvent>(OnSuccessRegistrationEvent);
            EventAggregator.Instance.Subscribe<RegisteredEvent>(OnDemoModeSuccessEvent);
            EventAggregator.Instance.Subscribe<NotOnlineEvent>(OnFailRegistrationEvent);
            _facade.Register(userData);
            // Returns when the first handler sets the event or after 5000 ms, whichever comes
            // first; the wait result is not checked, so the state is re-read silently either way.
            _registerEvent.WaitOne(5000);
            return _facade.ValidateSilent();
        }

        /// <summary>
        /// Removes aggregator subscriptions first, then disposes the facade.
        /// </summary>
        public void Dispose() {
            EventAggregator.Instance.Unsubscribe<ErrorEvent>(OnSuccessRegistrationEventReleased);
            EventAggregator.Instance.Unsubscribe<RegisteredEvent>(OnDemoModeSuccessEventReleased);
            EventAggregator.Instance.Unsubscribe<NotOnlineEvent>(OnFailRegistrationEventReleased);
            _facade.Dispose();
        }

        private void OnSuccessRegistrationEvent(ErrorEvent c) => _registerEvent.Set();

        private void OnDemoModeSuccessEvent(RegisteredEvent c) => _registerEvent.Set();

        private void OnFailRegistrationEvent(NotOnlineEvent c) => _registerEvent.Set();

        private void OnSuccessRegistrationEventReleased(ErrorEvent c) => _registerEvent.Set();

        private void OnDemoModeSuccessEventReleased(RegisteredEvent c) => _registerEvent.Set();

        private void OnFailRegistrationEventReleased(NotOnlineEvent c) => _registerEvent.Set();
    }
}

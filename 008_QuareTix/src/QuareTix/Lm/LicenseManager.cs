using System;
using System.Runtime.InteropServices;
using Messaging.Bus;
using Models.Items;
using Models.Messages;
using Models.Records;
using Validation;

namespace QuareTix.Lm {
    [ComVisible(true)]
    public class LicenseManager : ILicenseProvider, IDisposable {
        private readonly IocContainer _ioc;
        private ILicenseValidator _facade;
        readonly System.Threading.ManualResetEvent _registerEvent;

        public LicenseManager(CpConfiguration configuration) {
            _ioc = new IocContainer();
            _registerEvent = new System.Threading.ManualResetEvent(false);
            Init(configuration);
        }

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
            _facade = _ioc.Resolve<ILicenseValidator>();
        }

        private void Init(CpConfiguration c) {
            try {
                _ioc.Initialize(c);
                _facade = _ioc.Resolve<ILicenseValidator>();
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
                LogEx(ex);
                return false;
            }
        }

        internal bool IsLicensed() {
            try {
                return _facade.HasValidLicense();
            } catch (Exception ex) {
                LogEx(ex);
                return false;
            }
        }

        /// <inheritdoc />
        public LicenseValues Register(UserData userData) {
            EventBus.Instance().Configure<LabeledItem>(OnSuccessRegistrationEvent);
            EventBus.Instance().Configure<LicenseRecord>(OnDemoModeSuccessEvent);
            EventBus.Instance().Configure<MessageFlag>(OnFailRegistrationEvent);
            _facade.Register(userData);
            _registerEvent.WaitOne(5000);
            return _facade.ValidateSilent();
        }

        public void Dispose() {
            EventBus.Instance().Subscribe<LabeledItem>(OnSuccessRegistrationEventReleased);
            EventBus.Instance().Subscribe<LicenseRecord>(OnDemoModeSuccessEventReleased);
            EventBus.Instance().Subscribe<MessageFlag>(OnFailRegistrationEventReleased);
            _facade.Dispose();
        }

        private void OnSuccessRegistrationEvent(LabeledItem c) => _registerEvent.Set();

        private void OnDemoModeSuccessEvent(LicenseRecord c) => _registerEvent.Set();

        private void OnFailRegistrationEvent(MessageFlag c) => _registerEvent.Set();

        private void OnSuccessRegistrationEventReleased(LabeledItem c) => _registerEvent.Set();

        private void OnDemoModeSuccessEventReleased(LicenseRecord c) => _registerEvent.Set();

        private void OnFailRegistrationEventReleased(MessageFlag c) => _registerEvent.Set();
    }
}

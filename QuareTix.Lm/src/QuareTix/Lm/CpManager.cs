using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Infragistics.Win.UltraMessageBox;
using Newtonsoft.Json;
using QuareTix.Lm.Commands;
using QuareTix.Lm.Forms;
using QuareTix.Lm.Helpers;
using QuareTix.Lm.Properties;
using QuareTix.Lm.Views;
using Theming;
using IMessageView = Messages.IMessageView;
using IProgressView = Progress.IProgressView;
using IShell = Dialogs.IDialogView;
using IWebView = Help.IUrlDialogView;

namespace QuareTix.Lm
{
    class CpManager : ICpManager, IDisposable
    {
        private readonly CpConfiguration _cpConfiguration;
        private readonly IFullVersion _fullVersion;
        private readonly ILicFile _licfile;
        private readonly IMessageView _messageView;
        private readonly IWebView _webView;
        private readonly ITimeService _timeService;
        private IProgressView _progressView;
        private IRegistrationProcess _registrationProcess;
        private IShell _shell;
        private readonly ITestVersion _testVersion;
        private readonly IUserDataView _userDataview;
        private static bool _isFirstCall = true;
        private static bool _maintenanceAsTimeLicense;
        private static bool _subscribedToEvents = false;
        public bool LicIsUpdated;
        private LicenseValues _licenseValue = null;

        public CpManager(IFullVersion fullVersion, IShell shell, ITestVersion testVersion,
            IRegistrationProcess registrationProcess, CpConfiguration config, ILicFile licFile,
            IUserDataView userDataView, IProgressView progressView,
            IMessageView messageView, IWebView webView, ITimeService timeService)
        {
            _fullVersion = fullVersion;
            _shell = shell;
            _testVersion = testVersion;
            _progressView = progressView;
            _messageView = messageView;
            _webView = webView;
            _timeService = timeService;
            _registrationProcess = registrationProcess;
            _cpConfiguration = config;
            _licfile = licFile;
            _userDataview = userDataView;
            ThemeManager.Instance.ApplyThemeToTree(_progressView as Control);
            ThemeManager.Instance.ApplyThemeToTree(_userDataview as Control);
            ThemeManager.Instance.ApplyThemeToTree(_messageView as Control);
            SubscribeToEvents();
            var s = Resources.CpManager_CpManager_Bitte_importieren_Sie_die_erhaltene_Datei_im_Registrierungsdialog;
            ImportLicFile();

        }

        private void ImportLicFile()
        {
            var cultures = new List<CultureInfo>
            {
                CultureInfo.CurrentCulture,
                new CultureInfo("en-US"),
                new CultureInfo("de-DE"),
                new CultureInfo("en-GB"),
                new CultureInfo("en-AU"),
                new CultureInfo("ja-JP"),
                new CultureInfo("zh-CN"),
                new CultureInfo("zh-TW")
            };
            cultures.Add(CultureInfo.InvariantCulture);

            var lic = _licfile.Read();

            var h = FullVersion.ComputeHashCodeWithCulture(CultureInfo.InvariantCulture);

            if (lic == string.Empty)
                return;

            try
            {
                var l = JsonConvert.DeserializeObject<LicenseValues>(lic);

                foreach (var c in cultures)
                {
                    if (FullVersion.ComputeHashCode(c, l) == l.Hash)
                    {
                        _cpConfiguration.Culture = c;
                        return;
                    }
                }
            }
            catch (Exception)
            {
                var ch = FullVersion.ComputeHashCodeWithCulture(CultureInfo.InvariantCulture);
            }


        }

        public LicenseValues Register(UserData registration)
        {
            var userDataValidator = new UserDataValidator(_cpConfiguration);
            userDataValidator.PerformValidation(registration);
            if (userDataValidator.HasValidationViolations())
            {
                var r = new LicenseValues();
                r.IsValid = false;
                return r;
            }
            _registrationProcess.Register(registration);
            return new LicenseValues();
        }

        public void ExecuteUnregister(UnRegisterEvent e)
        {
            UnRegister(false);
        }

        public bool UnRegister(bool all)
        {
            var lic = _fullVersion.Validate();
            lic = UpdateLicense(lic);
            if (!lic.UnRegisterable)
            {
                ShowMessageBox(Resources.RS_BitteWendenSieSichAnDenSupport, false);
                return false;
            }
            var dialogResult = ShowMessageBox(Resources.RS_WollenSieDieSeriennummerWirklichFreigeben_DasPorgrammKannDannNichtMehrAufDiesemRechnerBenutztWerden);
            if(dialogResult != DialogResult.OK)
            {
                return false;
            }
            if (_licenseValue == null)
            {
                _licenseValue = _fullVersion.Validate();
            }
            _licfile.Delete();
            if (_licenseValue == null)
                return true;
            _registrationProcess.UnRegister(_licenseValue.Registration);
            _testVersion.UnRegister(all);
            return true;
        }

        public LicenseValues Validate()
        {
            var licenseValues = _fullVersion.Validate();
            return licenseValues;
        }

        private DialogResult ShowMessageBox(string message, bool showOk = true)
        {
            using (var info = new UltraMessageBoxInfo())
            {
                info.Style = MessageBoxStyle.Vista;
                info.TextFormatted = message;
                info.Caption = Resources.RS_Bestätigung;
                info.Header = Resources.RS_Weiter;

                var isoCode = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
                var good = Resources.RS_Information;

                if (isoCode.ToLower() == "de")
                {
                    info.FooterFormatted = "<br><font color=\"Red\">" + good + "</font>";
                }
                else
                {
                    info.FooterFormatted = "<br><font color=\"Black\">" + good + "</font>";
                }

                if (!showOk)
                {
                    info.Header = "";
                    if (isoCode.ToLower() == "de")
                    {
                        info.FooterFormatted = "<br><font color=\"Black\">" + good + "</font>";
                    }
                    else
                    {
                        info.FooterFormatted = "<br><font color=\"Red\">" + good + "</font>";
                    }

                }
                info.Buttons = showOk ? MessageBoxButtons.OKCancel : MessageBoxButtons.OK;
                info.DefaultButton = MessageBoxDefaultButton.Button2;
                info.ShowHelpButton = Infragistics.Win.DefaultableBoolean.False;
                info.Icon = MessageBoxIcon.Warning;
                info.EnableSounds = Infragistics.Win.DefaultableBoolean.False;

                var ultraMessageBoxManager = new UltraMessageBoxManager();
                var dialogResult = ultraMessageBoxManager.ShowMessageBox(info);
                return dialogResult;
            }
        }

        public LicenseValues ShowRegistrationForm()
        {
            SubscribeToEvents();
            StartRegistrationProcess();
            
            _shell.ShowDialog();
            ValidateUserData();
            return _fullVersion.Validate();
        }

        public LicenseValues ValidateWithGui()
        {
            _cpConfiguration.Silent = false;

            SubscribeToEvents();

            if (_licenseValue == null)
            {
                _licenseValue = _fullVersion.Validate();
            }

            var toolbarCommands = GuiCommands.TrialTimeForm;

            if (_isFirstCall)
            {
                toolbarCommands = GuiCommands.TrialTimeFirstCallCommands;
                _isFirstCall = false;
            }

            
            if(_licenseValue.Programm == ProgLic.StopUseDate || _licenseValue.Programm == ProgLic.StopHardwareKey)
            {
                _registrationProcess.UpdateLicenseAndWait(_licenseValue.Registration);
                _licenseValue = _fullVersion.Validate();
                return _licenseValue;
            }


            if (!_licenseValue.Registered & _licenseValue.LicenseType == LicenseType.FullVersion)
            {
                var x = (_licenseValue.Maintenance.Date - _timeService.GetTime().Date).Days;
                _licenseValue.RemainingDays = x;
                if (x < 45)
                {
                    _registrationProcess.UpdateLicenseAndWait(_licenseValue.Registration);
                    _licenseValue = _fullVersion.Validate();
                }
            }
            _maintenanceAsTimeLicense = _licenseValue.ExeUpdadetAfterMaintenance;
            if (_licenseValue.Registered)
            {
                var x = (_licenseValue.Maintenance.Date - _timeService.GetTime().Date).Days;
                _licenseValue.RemainingDays = x;
                if (x < 45)
                {
                    _registrationProcess.UpdateLicenseAndWait(_licenseValue.Registration);
                    _licenseValue = _fullVersion.Validate();
                }

                if (_licenseValue.IsTimeVersion())
                {
                    _licenseValue.LicenseType = LicenseType.TimeVersion;
                    if (x < 30)
                    {
                        StartFullVersionVialidationProcess(x, toolbarCommands);
                    }
                }
                if (_maintenanceAsTimeLicense)
                {
                    _licenseValue.LicenseType = LicenseType.TimeVersion;
                    StartFullVersionVialidationProcess(x, toolbarCommands);
                }
                if(_licenseValue.IsRegionRestricted())
                {
                    _licenseValue.LicenseType = LicenseType.Region;
                }
                return _licenseValue;
            }
            _licenseValue = _testVersion.Validate();
            StartFullVersionVialidationProcess(_licenseValue.RemainingDays, toolbarCommands);
            return _licenseValue;
        }

        private void StartFullVersionVialidationProcess(int x, IToolbarCommand[] toolbarCommands)
        {
            var end = Resources.Der_Testzeitraum_ist_abgelaufen;
            if (_licenseValue.IsTimeVersion())
            {
                _progressView.SetMessage(
                    string.Format(Resources.TimeVersionEnds, x));
                end = Resources.TimeVersionEnded;
            }
            else if (_licenseValue.IsInTrialTime)
            {
                _progressView.SetMessage(
                    string.Format(Resources.Sie_haben_noch__0__Tage_zum_Testen_der_Software, x));
            }
            else
            {
                _progressView.SetMessage(end);
                toolbarCommands = GuiCommands.TrialTimeEndCommands;
            }
            if(x < 0)
            {
                _progressView.SetMessage(end);
                toolbarCommands = GuiCommands.TrialTimeEndCommands;
            }
            if (_maintenanceAsTimeLicense)
            {
                toolbarCommands = GuiCommands.ExeUpdadetAfterMaintenanceCommands;
            }

            _progressView.Progress(x);
            _shell.SetView(_progressView);
            _shell.SetCommands(toolbarCommands);
            _shell.ShowDialog();
        }

        public bool UnRegisterTimeVersion()
        {
            return _testVersion.UnRegister(true);
        }

        public LicenseValues ValidateSilent()
        {
            _cpConfiguration.Silent = true;
            _licenseValue = _fullVersion.Validate();

            if(_licenseValue.Programm == ProgLic.StopUseDate || _licenseValue.Programm == ProgLic.StopHardwareKey)
            {
                return _licenseValue;
            }

            if (!_licenseValue.Registered)
            {
                var x2 = _testVersion.Validate();
                if (!_licenseValue.ExeUpdadetAfterMaintenance)
                    return x2;
                try
                {
                    x2.ExeUpdadetAfterMaintenance = true;
                    x2.Registration.Serial = _licenseValue.Registration.Serial;
                    x2.Registration.UserName = _licenseValue.Registration.UserName;
                    x2.Registration.Email = _licenseValue.Registration.Email;
                    x2.Registration.Company = _licenseValue.Registration.Company;
                    x2.Maintenance = _licenseValue.Maintenance;
                }
                catch { }
                return x2;
            }
            if (_licenseValue.Registered)
            {
                _licenseValue = UpdateLicense(_licenseValue);
            }
            if (!_licenseValue.IsTimeVersion())
            {
                return _licenseValue;
            }
            var x = (_licenseValue.Maintenance.Date - _timeService.GetTime().Date).Days;
            _licenseValue.RemainingDays = x;
            _licenseValue.LicenseType = LicenseType.TimeVersion;
            return _licenseValue;
        }

        private void SubscribeToEvents()
        {
            if (_subscribedToEvents) return;
            EventAggregator.Instance.Subscribe<StartEvent>(e => StartEvent(e));
            EventAggregator.Instance.Subscribe<StartProgrammEvent>(e => StartProgrammEvent(e));
            EventAggregator.Instance.Subscribe<CancelEvent>(e => CancelEvent(e));
            EventAggregator.Instance.Subscribe<StartOnlineRegistrationEvent>(e => StartOnlineRegistrationEvent(e));
            EventAggregator.Instance.Subscribe<DoRegisterEvent>(e => StartRegistrationProcess());
            EventAggregator.Instance.Subscribe<RegisteredEvent>(RegisteredEvent);
            EventAggregator.Instance.Subscribe<UnRegisteredEvent>(UnregisterEvent);
            EventAggregator.Instance.Subscribe<ErrorEvent>(ErrorEvent);
            EventAggregator.Instance.Subscribe<DeregistrationErrorEvent>(DeregistrationErrorEvent);
            EventAggregator.Instance.Subscribe<UpdateLicenseEvent>(UpdateLicenseEvent);
            EventAggregator.Instance.Subscribe<NotOnlineEvent>(NotOnlineEvent);
            EventAggregator.Instance.Subscribe<ImportLicFileEvent>(ImportLicFileEvent);
            EventAggregator.Instance.Subscribe<UnRegisterEvent>(ExecuteUnregister);
            _userDataview.Changed += UserDataViewOnChanged;
            _subscribedToEvents = true;
        }

        private void UserDataViewOnChanged(object sender, EventArgs eventArgs)
        {
            ValidateUserData();
        }

        private string CreateVerificationLine(UserData userData,
            RegistrationResponse response)
        {
            var verificationLine = string.Format("{0}-{1:yyMMdd}-{2}",
                userData.Serial,
                response.LicenseEndsAt,
                userData.Machine);

            return
                Helper.ComputeHashCode(verificationLine);
        }

        private void ImportLicFileEvent(ImportLicFileEvent e)
        {
            var userProfile = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);

            var openFileDialog = new OpenFileDialog();
            openFileDialog.InitialDirectory = userProfile;
            openFileDialog.Filter = Resources.FilePoerator_Licence_files;
            if (openFileDialog.ShowDialog() != DialogResult.OK)
                return;
            try
            {
                var path = openFileDialog.FileName;
                var importedFile = File.ReadAllText(path);
                var response = JsonConvert.DeserializeObject<RegistrationResponse>(importedFile);

                var licenseValues = new LicenseValues();
                var userData = _userDataview.Data;
                var importHash = CreateVerificationLine(userData, response);
                if (importHash == response.Hash)
                {
                    licenseValues.IsValid = response.IsContractValid;
                    licenseValues.Maintenance = response.LicenseEndsAt;
                    licenseValues.Registration = userData;
                    licenseValues.Programm = userData.Programm;
                    licenseValues.Hash = FullVersion.ComputeHashCode(_cpConfiguration.Culture, licenseValues);
                    licenseValues.Registered = response.IsContractValid;

                    if (!licenseValues.IsValid)
                        return;
                    licenseValues.LicenseType = LicenseType.FullVersion;

                    EventAggregator.Instance.Publish(new RegisteredEvent(licenseValues, ""));
                }
            }
            catch (Exception)
            {
            }
        }

        private void CancelEvent(CancelEvent e)
        {
            Cancel();
        }
        private void StartEvent(StartEvent e)
        {
            Quit();
        }

        private void StartProgrammEvent(StartProgrammEvent e)
        {
            Cancel();
        }

        private void NotOnlineEvent(NotOnlineEvent e)
        {
            var message = new LicMessage();
            message.Level = 1;
            message.Message = Resources.Registrierung_ist_fehlgeschlagen;
            var checkSum = "";
            checkSum = Helper.SimpleChecSum(e.Message);

            message.Detail = string.Format(Resources.ServerCallFailed, "", checkSum);
            _messageView.SetMessage(message);
            if (_licenseValue != null && _licenseValue.IsInTrialTime)
            {
                _shell.SetCommands(GuiCommands.RegistrationFailedInTrialTime);
            }
            else
            {
                _shell.SetCommands(GuiCommands.RegistrationFailed);
            }
            _shell.SetView(_messageView);
        }

        private void Cancel()
        {
            _registrationProcess.CancelPendingCalls();
            _shell.CloseDialog();
        }

        private void ValidateUserData()
        {
            var userDataValidator = new UserDataValidator(_cpConfiguration);
            userDataValidator.PerformValidation(_userDataview.Data);
            var validUserData = new ValidUserData();
            foreach (var result in userDataValidator.ValidatorResults)
            {
                if (result.FieldName == "getBaseEmail")
                {
                    validUserData.Email = result.IsValid;
                }
                if (result.FieldName == "Serial")
                {
                    validUserData.Snr = result.IsValid;
                }
                if (result.FieldName == "UserName")
                {
                    validUserData.Name = result.IsValid;
                }
            }
            _userDataview.ShowValidationResult(validUserData);
            var isValid = !userDataValidator.HasValidationViolations();
            var value = isValid;
            EventAggregator.Instance.Publish(new UserDataValidEvent(value));
        }

        private void ErrorEvent(ErrorEvent e)
        {
            _shell.SetCommands(GuiCommands.EndCommands);
            var message = new LicMessage();
            message.Level = 1;
            message.Message = Resources.Registrierung_ist_fehlgeschlagen;
            message.Detail = e.Message;
            if (!string.IsNullOrEmpty(e.HardwareId))
            {
                message.Detail = message.Detail + "\nHardwareId: " + e.HardwareId;
            }
            _messageView.SetMessage(message);
            _shell.SetView(_messageView);
        }

        private void DeregistrationErrorEvent(DeregistrationErrorEvent e)
        {
            _shell.SetCommands(new IToolbarCommand[] { new CancelCommand() });
            var message = new LicMessage();

            message.Level = 1;
            message.Message = Resources.RS_DeregistrierungIstFehlgeschlagen;
            message.Detail = e.Message;
            if (!string.IsNullOrEmpty(e.HardwareId))
            {
                message.Detail = message.Detail + "\n" + Resources.RS_BitteGebenSieDieseIDAn + ": " +
                                 e.HardwareId + "\n" + Resources.RS_UmHilfeZuBekommen;
            }

            _messageView.SetMessage(message);
            _shell.SetView(_messageView);
        }


        private void UpdateLicenseEvent(UpdateLicenseEvent e)
        {
            try
            {
                var result = _licfile.Read();
                var lic = JsonConvert.DeserializeObject<LicenseValues>(result);

                const string oldPrg = "REPLACE_WITH_FORBIDDEN_PROGRAM_UNIQUE_STRING";
                const string oldSnd = "REPLACE_WITH_FORBIDDEN_SERIAL_NUMBER_UNIQUE_STRING";
                var licValidPrg = e._lic.Info == oldPrg && e._lic.Hash == oldPrg;
                var licValidSnd = e._lic.Info == oldSnd && e._lic.Hash == oldSnd;
                if (licValidPrg || licValidSnd)
                {
                    lic.Programm = licValidPrg ? "StopUseDate" : "StopHardwareKey";
                    lic.Maintenance = DateTime.MinValue;
                    lic.Hash = FullVersion.ComputeHashCode(_cpConfiguration.Culture, lic);
                    result = JsonConvert.SerializeObject(lic);
                    _licfile.Write(result);
                    if (!_cpConfiguration.Silent)
                    {
                        var sn = lic.Registration.Serial;
                        var message = new LicMessage();
                        message.Level = 1;
                        var details = Resources.RS_DasProgrammKannNichtGestartetWerden;
                        if(licValidPrg)
                        {
                            details += string.Format(Resources.RS_DieSN_istUngueltig, sn);
                        }
                        if(licValidSnd)
                        {
                            details += string.Format(Resources.RS_DieSN_istGesperrt, sn);
                        }
                        message.Message = Resources.Es_ist_ein_Fehler_aufgetreten;
                        message.Detail = details;
                        _messageView.SetMessage(message);
                        _shell.SetView(_messageView);
                        _shell.SetCommands(GuiCommands.CancelCommands);
                        _shell.ShowDialog();
                    }
                    return;
                }

                const string regMachine = "REPLACE_WITH_ACTIVATION_UNIQUE_STRING";
                if (e._lic.Hash == regMachine)
                {
                    lic.Registration.Machine = e._lic.Info;
                    lic.Hash = FullVersion.ComputeHashCode(_cpConfiguration.Culture, lic);
                    result = JsonConvert.SerializeObject(lic);
                    _licfile.Write(result);
                    return;
                }

                lic.Maintenance = e._lic.Maintenance;
                lic.IsValid = e._lic.IsValid;
                lic.UnRegisterable = e._lic.UnRegisterable;
                var userName = MakeLicCompatibleWithOldVersions(lic.Registration.UserName);
                var licValid = CheckLicHashValue(e, lic, userName);
                if (licValid)
                {
                    lic.Hash = FullVersion.ComputeHashCode(_cpConfiguration.Culture, lic);
                    result = JsonConvert.SerializeObject(lic);
                    _licfile.Write(result);
                    if (e._lic.LicStatus2 == LicStatus2.ShowUrl)
                    {
                        try
                        {
                            var url = new Uri(e._lic.Info);
                            if (url != null)
                            {
                                _webView.SetUrl(url);
                                if (!_cpConfiguration.Silent)
                                {
                                    SubscribeToEvents();
                                    _shell.SetView(_webView);
                                    _shell.SetCommands(GuiCommands.RegisteredCommands);
                                    _shell.ShowDialog();
                                }
                            }
                        }
                        catch
                        {
                        }
                   }
                    else if (e._lic.LicStatus2 == LicStatus2.ShowText)
                    {
                        if (!_cpConfiguration.Silent)
                        {
                            LicMessage message = new LicMessage();
                            message.Detail = e._lic.Info;
                            _messageView.SetMessage(message);
                            _shell.SetView(_messageView);
                            _shell.SetCommands(GuiCommands.RegisteredCommands);
                            _shell.ShowDialog();
                        }
                    }
                    else if (e._lic.LicStatus2 == LicStatus2.ShowProgress)
                    {
                        var x2 = (e._lic.Maintenance.AddDays(30) - DateTime.Today).Days;
                        if (x2 < 0) x2 = 0;
                        _progressView.Progress(x2);
                        _progressView.SetDetail(e._lic.Info.Replace("@DAYS@", x2.ToString()));
                        _progressView.SetMessage("");
                        _shell.SetView(_progressView);
                        _shell.SetCommands(GuiCommands.RegisteredCommands);
                        _shell.ShowDialog();
                        _progressView.SetDetail("");
                    }
                }
                else
                {
                    if (e._lic.Hash.Contains("REPLACE_WITH_ACTIVATION_UNIQUE_STRING"))
                    {
                        lic.IsTampered = true;
                        lic.Registered = false;
                        lic.IsValid = false;
                        lic.LicenseType = LicenseType.None;
                        lic.Hash = "cb.deleted";
                        result = JsonConvert.SerializeObject(lic);
                        _licfile.Write(result);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private static bool CheckLicHashValue(UpdateLicenseEvent e, LicenseValues lic, string user)
        {
            var hashValue = Helper.ComputeHashCode(string.Format("{0}{1}{2}{3}", lic.Registration.UserName, lic.Registration.Serial, lic.Maintenance, lic.Registration.Machine));
            var hashValue2 = Helper.ComputeHashCode(lic.Programm + lic.Registration.Serial +
                                                    lic.Maintenance.ToString(CultureInfo.InvariantCulture) +
                                                    lic.Registration.Machine);
            var hashUseCompatibility = Helper.ComputeHashCode(string.Format("{0}{1}{2}{3}", user, lic.Registration.Serial, lic.Maintenance, lic.Registration.Machine)); 
            var licValid = (hashValue.Equals(e._lic.Hash) | hashUseCompatibility.Equals(e._lic.Hash) | hashValue2.Equals(e._lic.Hash));
            return licValid;
        }
        
        private static string MakeLicCompatibleWithOldVersions(string source)
        {
            var inputString = string.Empty;
            var e = Encoding.Default;
            var utf8 = Encoding.UTF8;
            inputString = utf8.GetString(e.GetBytes(source));
            return inputString;
        }

        private void UnregisterEvent(UnRegisteredEvent e)
        {
            var message = new LicMessage()
            {
                Level = 0,
                Message = Resources.Die_Seriennummer_ist_freigegeben,
                Detail = string.Format(Resources.Die_Seriennummer_ist_freigegeben_detail, e.Snr)
            };
            _messageView.SetMessage(message);
            _shell.SetCommands(new IToolbarCommand[] { new CopySerialCommand(e.Snr), new CancelCommand() });
            _shell.SetView(_messageView);
        }

        private void RegisteredEvent(RegisteredEvent e)
        {
            EventAggregator.Instance.Publish(new ButtonEnabledEvent(true));
            if (e.LicenseValues.IsValid)
            {
                var json = JsonConvert.SerializeObject(e.LicenseValues);
                _licenseValue = e.LicenseValues;
                _licfile.Write(json);
                var message = new LicMessage
                {
                    Level = 0,
                    Message = Resources.Das_Programm_ist_registriert,
                    Detail = Resources.RegistrationSuccess
                };
                _messageView.SetMessage(message);
                _shell.SetCommands(GuiCommands.RegisteredCommands);
                _shell.SetView(_messageView);
                EventAggregator.Instance.Publish(new StartButtonEnabledEvent(true));
            }
            else
            {
                _progressView.SetMessage(Resources.Es_ist_ein_Fehler_aufgetreten + Environment.NewLine + e.Message);
            }
        }

        private void StartRegistrationProcess()
        {
            SubscribeToEvents();
            _registrationProcess.CancelPendingCalls();
            _shell.SetCommands(GuiCommands.UserFormCommands);
            var licenseValues = _fullVersion.Validate();
            if (licenseValues.Registered)
            {
                _shell.SetCommands(GuiCommands.ChangeRegistrationCommands);
            }
            _userDataview.SetRegistration(licenseValues.Registration);
            _userDataview.Data.Programm = _cpConfiguration.Programm;
            _userDataview.SetReadOnly(licenseValues.Registered);
            ValidateUserData();
            _shell.SetView(_userDataview);
        }

        private LicenseValues UpdateLicense(LicenseValues lic)
        {
            if (LicIsUpdated) return lic;
            LicIsUpdated = true;
            if (lic.Hash == FullVersion.ComputeHashCode(_cpConfiguration.Culture, lic))
            {
                _registrationProcess.UpdateLicenseAndWait(lic.Registration);
            }
            return _fullVersion.Validate();
        }

        private void StartOnlineRegistrationEvent(StartOnlineRegistrationEvent e)
        {
            Register();
        }

        private void Register()
        {
            EventAggregator.Instance.Publish(new ButtonEnabledEvent(false));
            var userData = _userDataview.Data;
            _progressView.SetMessage(Resources.Registriere_____);
            _progressView.Progress(30);
            _shell.SetView(_progressView);
            _registrationProcess.Register(userData);
        }

        private void Quit()
        {
            _registrationProcess.CancelPendingCalls();
            _shell.CloseDialog();
            UnsubscribeFromEvents();
        }

        private void UnsubscribeFromEvents()
        {
            _userDataview.Changed -= UserDataViewOnChanged;
            EventAggregator.Instance.Unsubscribe<StartEvent>(e => StartEvent(e));
            EventAggregator.Instance.Unsubscribe<StartProgrammEvent>(e => StartProgrammEvent(e));
            EventAggregator.Instance.Unsubscribe<CancelEvent>(e => CancelEvent(e));
            EventAggregator.Instance.Unsubscribe<StartOnlineRegistrationEvent>(e => StartOnlineRegistrationEvent(e));
            EventAggregator.Instance.Unsubscribe<DoRegisterEvent>(e => StartRegistrationProcess());
            EventAggregator.Instance.Unsubscribe<RegisteredEvent>(RegisteredEvent);
            EventAggregator.Instance.Unsubscribe<UnRegisteredEvent>(UnregisterEvent);
            EventAggregator.Instance.Unsubscribe<ErrorEvent>(ErrorEvent);
            EventAggregator.Instance.Unsubscribe<DeregistrationErrorEvent>(DeregistrationErrorEvent);
            EventAggregator.Instance.Unsubscribe<UpdateLicenseEvent>(UpdateLicenseEvent);
            EventAggregator.Instance.Unsubscribe<NotOnlineEvent>(NotOnlineEvent);
            EventAggregator.Instance.Unsubscribe<ImportLicFileEvent>(ImportLicFileEvent);
            EventAggregator.Instance.Unsubscribe<UnRegisterEvent>(ExecuteUnregister);
            _subscribedToEvents = false;

            EventAggregator.Instance.Dispose();
        }

        public void Dispose()
        {
            UnsubscribeFromEvents();
        }
    }
}

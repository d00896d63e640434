/*
 * Coordinates license checks, registration, deregistration and license-file import, sitting
 * between a license validator, a license provider, a registration service and the dialog views.
 * Callers use ValidateSilent for a check without dialogs, ValidateWithGui for a check that may
 * renew the license and show a remaining-days dialog, or ShowRegistrationForm for the registration
 * dialog. Results of server calls arrive as typed messages on the shared EventBus. The handlers
 * bound in SubscribeEvents turn those messages into view and command changes, and some of them
 * rehash and hand a rewritten LicenseValues JSON to the serial validator. State is shared through
 * the cached licenseValues field and three static flags, so bus subscription happens once per
 * process until UnsubscribeEvents clears it.
 */
using Dialogs;
using QuareTix.Lm;
using QuareTix.Lm.Commands;
using QuareTix.Lm.Helpers;
using QuareTix.Lm.Properties;
using QuareTix.Lm.Views;
using Help;
using Infragistics.Win.UltraMessageBox;
using Messages;
using Messaging.Bus;
using Models.Defaults;
using Models.Display;
using Models.Fallbacks;
using Models.Flags;
using Models.Items;
using Models.LicenseHolding;
using Models.Markers;
using Models.Messages;
using Models.Options;
using Models.Records;
using Models.Sentinels;
using Models.Serials;
using Models.Shells;
using Models.Stubs;
using Models.Text;
using Models.Toggles;
using Newtonsoft.Json;
using ProductInfo;
using Progress;
using Registration;
using RegistrationForms;
using Serials;
using StringResources;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Theming;
using UserValidation;
using Validation;

namespace Licensing
{
    /// <summary>
    /// Implements ILicenseValidator for the host program. Dispose also disposes the shared EventBus
    /// instance through UnsubscribeEvents.
    /// </summary>
    internal class LicenseManager : ILicenseValidator, IDisposable
    {
        /// <summary>
        /// True from the static constructor until the first ValidateWithGui call. That call swaps
        /// the default toolbar for the first-start commands once per process.
        /// </summary>
        private static bool isFirstValidation;
        /// <summary>
        /// Copied from the current license values in ValidateWithGui and read by ShowRemainingDays,
        /// where it replaces the toolbar with the maintenance-expired commands. Because it is
        /// static, the last instance to validate sets it for all instances.
        /// </summary>
        private static bool exeUpdatedAfterMaintenance;
        private readonly CpConfiguration configuration;
        private readonly LicenseValidator licenseValidator;
        private readonly ISerialValidator serialValidator;
        private readonly IMessageView messageView;
        private readonly IUrlDialogView urlDialogView;
        private readonly ITimeService timeService;
        private readonly IProgressView progressView;
        private readonly IRegistrationService registrationService;
        private IDialogView dialogView;
        private readonly LicenseProviderBase licenseProvider;
        private readonly IRegistrationForm registrationForm;
        /// <summary>
        /// Cached result of the last validation. ValidateWithGui and UnRegister fill it only when
        /// it is null, while ValidateSilent and OnLicenseReceived overwrite it. ShowRemainingDays
        /// reads it without a null check, so it is only called after this field has been assigned.
        /// </summary>
        private LicenseValues licenseValues;
        /// <summary>
        /// Set by RenewIfValid and never cleared in this class, so each instance renews through
        /// RenewIfValid at most once.
        /// </summary>
        public bool isValidating;
        /// <summary>
        /// Static guard for SubscribeEvents. Because the handlers are instance methods, only the
        /// instance that subscribes first has its handlers bound until UnsubscribeEvents resets the
        /// flag.
        /// </summary>
        private static bool isSubscribed;
        /// <summary>
        /// Stores the collaborators, themes the three views that are Controls, binds the bus
        /// handlers and picks the hash culture. InitializeHashCulture runs last because it needs
        /// serialValidator to be assigned.
        /// </summary>
        public LicenseManager(LicenseValidator licenseValidator, IDialogView dialogView, LicenseProviderBase licenseProvider, IRegistrationService registrationService, CpConfiguration configuration, ISerialValidator serialValidator, IRegistrationForm registrationForm, IProgressView progressView, IMessageView messageView, IUrlDialogView urlDialogView, ITimeService timeService)
        {
            this.licenseValidator = licenseValidator;
            this.dialogView = dialogView;
            this.licenseProvider = licenseProvider;
            this.progressView = progressView;
            this.messageView = messageView;
            this.urlDialogView = urlDialogView;
            this.timeService = timeService;
            this.registrationService = registrationService;
            this.configuration = configuration;
            this.serialValidator = serialValidator;
            this.registrationForm = registrationForm;
            // Each view is cast with "as", so a view that is not a Control passes null to
            // ApplyThemeToTree.
            ThemeManager.Instance.ApplyThemeToTree(this.progressView as Control);
            ThemeManager.Instance.ApplyThemeToTree(this.registrationForm as Control);
            ThemeManager.Instance.ApplyThemeToTree(this.messageView as Control);
            SubscribeEvents();
            _ = Resources.CpManager_CpManager_Bitte_importieren_Sie_die_erhaltene_Datei_im_Registrierungsdialog;
            InitializeHashCulture();
        }

        /// <summary>
        /// Chooses the culture for the hash formatter by finding which culture reproduces the hash
        /// of the stored license JSON. The candidates are tried in order: the current culture,
        /// seven culture names from the string table, then the invariant culture. For example, if
        /// the stored hash was computed under the current culture, the first iteration matches and
        /// the loop stops.
        /// </summary>
        private void InitializeHashCulture()
        {
            List<CultureInfo> list = new List<CultureInfo> { CultureInfo.CurrentCulture };
            foreach (string name in new string[7] { StringTable.Get(148), StringTable.Get(156), StringTable.Get(164), StringTable.Get(172), StringTable.Get(180), StringTable.Get(188), StringTable.Get(196) })
            {
                list.Add(new CultureInfo(name));
            }
            list.Add(CultureInfo.InvariantCulture);
            string text = serialValidator.GetSerial();
            // The invariant formatter is set first as the default. It stays in place when the
            // stored serial is empty or when no candidate reproduces the stored hash.
            Validation.LicenseValidator.CreateHashFormatter(CultureInfo.InvariantCulture);
            if (!(text == string.Empty))
            {
                try
                {
                    // Only deserialization and hashing are inside the try. Construction of the
                    // culture list above runs outside it.
                    LicenseValues storedValues = JsonConvert.DeserializeObject<LicenseValues>(text);
                    foreach (CultureInfo item in list)
                    {
                        if (Validation.LicenseValidator.ComputeHash(item, storedValues) == storedValues.Hash)
                        {
                            Validation.LicenseValidator.CreateHashFormatter(item);
                            break;
                        }
                    }
                }
                catch (Exception)
                {
                    // Any failure while reading or hashing the stored values falls back to the
                    // invariant formatter.
                    Validation.LicenseValidator.CreateHashFormatter(CultureInfo.InvariantCulture);
                }
            }
        }

        /// <summary>
        /// Rejects the data up front when UserDataValidator reports any violation, returning values
        /// with IsValid false. Otherwise it starts registration through the service and returns a
        /// default LicenseValues that carries no result of the registration itself.
        /// </summary>
        public LicenseValues Register(UserData userData)
        {
            UserDataValidator userDataValidator = new UserDataValidator(configuration);
            userDataValidator.ValidateUser(userData);
            if (userDataValidator.HasValidationViolations())
            {
                LicenseValues invalidValues = new LicenseValues();
                invalidValues.IsValid = false;
                return invalidValues;
            }
            registrationService.Register(userData);
            return new LicenseValues();
        }

        /// <summary>
        /// Bus handler for EmptyModelFive. It runs the non-forced unregister path, including both
        /// confirmation dialogs.
        /// </summary>
        public void OnDeregisterRequested(EmptyModelFive request)
        {
            UnRegister(false);
        }

        /// <summary>
        /// Returns false when the serial is not releasable or when the user declines. Once the user
        /// confirms it always returns true, and it deregisters through the service and then through
        /// the provider only when licenseValues is available.
        /// </summary>
        public bool UnRegister(bool force)
        {
            LicenseValues currentValues = licenseValidator.Validate();
            // Revalidates and, on the first call for this instance with a matching hash, renews
            // first, so UnRegisterable reflects the newest server state.
            currentValues = RenewIfValid(currentValues);
            if (!currentValues.UnRegisterable)
            {
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.AppendLine(Resources.RS_SieHabenDieSeriennummerVorKurzenSchonEinmalFreigegeben);
                stringBuilder.AppendLine(Resources.RS_FuerEineErneuteFreigabeWendenSieSichBitteAnUnserSalesTeamUnter_sales_bravomex_com);
                // confirm is false here, so the box shows only OK and its result is ignored.
                ShowMessageBox(stringBuilder.ToString(), false);
                return false;
            }
            // Only the OK button proceeds. Cancel or closing the box returns false without
            // touching any registration.
            if (ShowMessageBox(Resources.RS_WollenSieDieSeriennummerWirklichFreigeben_DasPorgrammKannDannNichtMehrAufDiesemRechnerBenutztWerden) != DialogResult.OK)
            {
                return false;
            }
            // The cached licenseValues takes precedence over currentValues, so the registration
            // sent to the service can come from an earlier validation.
            if (licenseValues == null)
            {
                licenseValues = licenseValidator.Validate();
            }
            serialValidator.IsOnline();
            if (licenseValues == null)
            {
                return true;
            }
            registrationService.UnRegister(licenseValues.Registration);
            licenseProvider.UnRegister(force);
            return true;
        }

        /// <summary>
        /// Plain pass-through to the validator, with no caching and no renewal.
        /// </summary>
        public LicenseValues Validate()
        {
            return licenseValidator.Validate();
        }

        /// <summary>
        /// Builds a Vista-style Infragistics message box and returns the button the user pressed.
        /// With confirm true it shows OK and Cancel with a header; with confirm false it shows OK
        /// alone and clears the header.
        /// </summary>
        private DialogResult ShowMessageBox(string text, bool confirm = true)
        {
            using (UltraMessageBoxInfo ultraMessageBoxInfo = new UltraMessageBoxInfo())
            {
                ultraMessageBoxInfo.Style = Infragistics.Win.UltraMessageBox.MessageBoxStyle.Vista;
                ultraMessageBoxInfo.TextFormatted = text;
                ultraMessageBoxInfo.Caption = Resources.RS_Bestätigung;
                ultraMessageBoxInfo.Header = Resources.RS_Weiter;
                string twoLetterISOLanguageName = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
                string rS_Information = Resources.RS_Information;
                // The footer uses one of two string-table prefixes, depending on whether the
                // lowercased UI language code equals a string-table entry. Both branches use the
                // same information text and suffix.
                ultraMessageBoxInfo.FooterFormatted = ((twoLetterISOLanguageName.ToLower() == StringTable.Get(148)) ? (StringTable.Get(204) + rS_Information + StringTable.Get(338)) : (StringTable.Get(350) + rS_Information + StringTable.Get(338)));
                if (!confirm)
                {
                    ultraMessageBoxInfo.Header = "";
                }
                ultraMessageBoxInfo.Buttons = (confirm ? MessageBoxButtons.OKCancel : MessageBoxButtons.OK);
                // With OKCancel, Button2 is Cancel, so pressing Enter declines the confirmation.
                ultraMessageBoxInfo.DefaultButton = System.Windows.Forms.MessageBoxDefaultButton.Button2;
                ultraMessageBoxInfo.ShowHelpButton = Infragistics.Win.DefaultableBoolean.False;
                ultraMessageBoxInfo.Icon = System.Windows.Forms.MessageBoxIcon.Exclamation;
                ultraMessageBoxInfo.EnableSounds = Infragistics.Win.DefaultableBoolean.False;
                return new UltraMessageBoxManager().ShowMessageBox(ultraMessageBoxInfo);
            }
        }

        /// <summary>
        /// Makes sure the handlers are bound, loads the registration form into the dialog and shows
        /// it. After the dialog returns it rechecks the form data and returns a fresh validation,
        /// not the cached values.
        /// </summary>
        public LicenseValues ShowRegistrationForm()
        {
            SubscribeEvents();
            ShowRegistration();
            dialogView.ShowDialog();
            ValidateUserData();
            return licenseValidator.Validate();
        }

        /// <summary>
        /// Sets the configuration's enabled flag to false before validating. The bus handlers show
        /// their own dialogs only while GetIsEnabled() is false, so in this mode server responses
        /// can open message, URL and rejection dialogs.
        /// </summary>
        public LicenseValues ValidateWithGui()
        {
            configuration.SetIsEnabled(false);
            SubscribeEvents();
            if (licenseValues == null)
            {
                licenseValues = licenseValidator.Validate();
            }
            // The default toolbar is replaced by the first-start commands only on the first GUI
            // validation of the process.
            IToolbarCommand[] array = ToolbarCommands.Default();
            if (isFirstValidation)
            {
                array = ToolbarCommands.FirstStart();
                isFirstValidation = false;
            }
            // These two Programm values are the ones OnLicenseInfoReceived writes for a serial
            // marked invalid or blocked. In that case the license is renewed and revalidated, and
            // no remaining-days dialog is shown.
            if (licenseValues.Programm == StringTable.Get(484) || licenseValues.Programm == StringTable.Get(496))
            {
                registrationService.RenewLicense(licenseValues.Registration);
                licenseValues = licenseValidator.Validate();
                return licenseValues;
            }
            // Unregistered full versions are renewed when maintenance ends within 45 days. The day
            // count uses dates only: maintenance 40 days ahead gives 40 and triggers a renewal,
            // while 50 days ahead does not.
            if (!licenseValues.Registered & (licenseValues.LicenseType == LicenseType.FullVersion))
            {
                int remainingDays = (licenseValues.Maintenance.Date - timeService.GetTime().Date).Days;
                licenseValues.RemainingDays = remainingDays;
                if (remainingDays < 45)
                {
                    registrationService.RenewLicense(licenseValues.Registration);
                    licenseValues = licenseValidator.Validate();
                }
            }
            // Read after any renewal above, so the static flag reflects the renewed values.
            exeUpdatedAfterMaintenance = licenseValues.ExeUpdadetAfterMaintenance;
            if (licenseValues.Registered)
            {
                // remainingDays2 is computed before the renewal and is not recomputed afterward.
                // The dialogs below therefore show the pre-renewal count even if renewal moved
                // Maintenance.
                int remainingDays2 = (licenseValues.Maintenance.Date - timeService.GetTime().Date).Days;
                licenseValues.RemainingDays = remainingDays2;
                if (remainingDays2 < 45)
                {
                    registrationService.RenewLicense(licenseValues.Registration);
                    licenseValues = licenseValidator.Validate();
                }
                if (licenseValues.IsTimeVersion())
                {
                    licenseValues.LicenseType = LicenseType.TimeVersion;
                    // Time versions show the dialog only under 30 days: 20 remaining shows it, 35
                    // does not.
                    if (remainingDays2 < 30)
                    {
                        ShowRemainingDays(remainingDays2, array);
                    }
                }
                // This dialog ignores the day count. A time version under 30 days with this flag
                // set shows the dialog twice.
                if (exeUpdatedAfterMaintenance)
                {
                    licenseValues.LicenseType = LicenseType.TimeVersion;
                    ShowRemainingDays(remainingDays2, array);
                }
                // Checked last, so a region restriction overrides the TimeVersion type set above.
                if (licenseValues.IsRegionRestricted())
                {
                    licenseValues.LicenseType = LicenseType.Region;
                }
                return licenseValues;
            }
            // Unregistered values updated after maintenance are reported as a time version with
            // the dialog, and the provider is not consulted.
            if (exeUpdatedAfterMaintenance)
            {
                int days = (licenseValues.Maintenance.Date - timeService.GetTime().Date).Days;
                licenseValues.LicenseType = LicenseType.TimeVersion;
                ShowRemainingDays(days, array);
                return licenseValues;
            }
            // Remaining case: the provider's result replaces the cache, and its RemainingDays
            // drive the dialog.
            licenseValues = licenseProvider.Validate();
            ShowRemainingDays(licenseValues.RemainingDays, array);
            return licenseValues;
        }

        /// <summary>
        /// Picks the message by license kind, then lets a negative day count and the maintenance
        /// flag override it. Example: a trial at -3 days first gets the trial text, then the
        /// expired text and TrialExpired commands, and shows progress -3. Reassigning commands
        /// changes only the local parameter, not the caller's array.
        /// </summary>
        private void ShowRemainingDays(int days, IToolbarCommand[] commands)
        {
            string message = Resources.Der_Testzeitraum_ist_abgelaufen;
            if (licenseValues.IsTimeVersion())
            {
                progressView.SetMessage(string.Format(Resources.TimeVersionEnds, days));
                // For time versions the fallback text used at zero or below becomes the
                // time-version variant.
                message = Resources.TimeVersionEnded;
            }
            else if (licenseValues.IsInTrialTime)
            {
                progressView.SetMessage(string.Format(Resources.Sie_haben_noch__0__Tage_zum_Testen_der_Software, days));
            }
            else
            {
                progressView.SetMessage(message);
                commands = ToolbarCommands.TrialExpired();
            }
            if (days < 0)
            {
                progressView.SetMessage(message);
                commands = ToolbarCommands.TrialExpired();
            }
            // Applied last, so the maintenance-expired commands win over TrialExpired.
            if (exeUpdatedAfterMaintenance)
            {
                commands = ToolbarCommands.MaintenanceExpired();
            }
            progressView.Progress(days);
            dialogView.SetView(progressView);
            dialogView.SetCommands(commands);
            dialogView.ShowDialog();
        }

        /// <summary>
        /// Returns the result of a forced UnRegister on the provider.
        /// </summary>
        public bool HasValidLicense()
        {
            return licenseProvider.UnRegister(true);
        }

        /// <summary>
        /// Sets the configuration's enabled flag to true, so the bus handlers suppress their
        /// dialogs. Each call replaces the cache with a fresh validation.
        /// </summary>
        public LicenseValues ValidateSilent()
        {
            configuration.SetIsEnabled(true);
            licenseValues = licenseValidator.Validate();
            // Values marked invalid or blocked are returned as read, without renewal.
            if (licenseValues.Programm == StringTable.Get(484) || licenseValues.Programm == StringTable.Get(496))
            {
                return licenseValues;
            }
            if (!licenseValues.Registered)
            {
                LicenseValues providerValues = licenseProvider.Validate();
                // Without the maintenance flag the provider's result is returned unchanged.
                if (!licenseValues.ExeUpdadetAfterMaintenance)
                {
                    return providerValues;
                }
                // Copies the registration identity and Maintenance from the validator's values
                // onto the provider's values. Any exception is swallowed, so the result may be
                // only partly copied.
                try
                {
                    providerValues.ExeUpdadetAfterMaintenance = true;
                    providerValues.Registration.Serial = licenseValues.Registration.Serial;
                    providerValues.Registration.UserName = licenseValues.Registration.UserName;
                    providerValues.Registration.Email = licenseValues.Registration.Email;
                    providerValues.Registration.Company = licenseValues.Registration.Company;
                    providerValues.Maintenance = licenseValues.Maintenance;
                }
                catch
                {
                }
                return providerValues;
            }
            if (licenseValues.Registered)
            {
                // RenewIfValid's fresh validation replaces the cache, whether or not a renewal
                // took place.
                licenseValues = RenewIfValid(licenseValues);
            }
            if (!licenseValues.IsTimeVersion())
            {
                return licenseValues;
            }
            // Time versions get RemainingDays from date-only arithmetic on Maintenance, as in
            // ValidateWithGui.
            int remainingDays = (licenseValues.Maintenance.Date - timeService.GetTime().Date).Days;
            licenseValues.RemainingDays = remainingDays;
            licenseValues.LicenseType = LicenseType.TimeVersion;
            return licenseValues;
        }

        /// <summary>
        /// Binds thirteen bus handlers through Configure and attaches the form's Changed event. It
        /// is called from the constructor and from several entry points, and the static flag makes
        /// every call after the first a no-op.
        /// </summary>
        private void SubscribeEvents()
        {
            if (isSubscribed)
            {
                return;
            }
            EventBus.Instance().Configure<TextHolder>(OnCloseRequested);
            EventBus.Instance().Configure<EmptyModelOne>(OnCancelRequested);
            EventBus.Instance().Configure<EmptyModelFour>(OnAbortRequested);
            EventBus.Instance().Configure<EmptyModelTwo>(OnRegisterRequested);
            EventBus.Instance().Configure<EmptyModelThree>(OnShowRegistrationRequested);
            EventBus.Instance().Configure<LicenseRecord>(OnLicenseReceived);
            EventBus.Instance().Configure<SerialHolder>(OnSerialReleased);
            EventBus.Instance().Configure<LabeledItem>(OnRegistrationFailed);
            EventBus.Instance().Configure<DisplayItem>(OnDeregistrationFailed);
            EventBus.Instance().Configure<LicenseHolder>(OnLicenseInfoReceived);
            EventBus.Instance().Configure<MessageFlag>(OnServerCallFailed);
            EventBus.Instance().Configure<EmptyModelSix>(OnImportLicenseFile);
            EventBus.Instance().Configure<EmptyModelFive>(OnDeregisterRequested);
            registrationForm.Changed += OnRegistrationFormChanged;
            isSubscribed = true;
        }

        /// <summary>
        /// MD5 Base64 over a string-table format filled with serial, end date and machine.
        /// OnImportLicenseFile compares it with the hash inside an imported file.
        /// </summary>
        private string ComputeResponseHash(UserData userData, RegistrationResponse response)
        {
            return Helper.ComputeMd5Base64(string.Format(StringTable.Get(508), userData.Serial, response.LicenseEndsAt, userData.Machine));
        }

        /// <summary>
        /// Imports a license response file chosen by the user, starting in the user profile folder
        /// with a filter taken from the string table. Cancelling the dialog does nothing.
        /// </summary>
        private void OnImportLicenseFile(EmptyModelSix request)
        {
            string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.InitialDirectory = folderPath;
            openFileDialog.Filter = StringTable.Get(552);
            if (openFileDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            try
            {
                RegistrationResponse registrationResponse = JsonConvert.DeserializeObject<RegistrationResponse>(File.ReadAllText(openFileDialog.FileName));
                LicenseValues importedValues = new LicenseValues();
                UserData data = registrationForm.Data;
                // The file must have been hashed for the serial and machine currently in the form.
                // A file made for another machine fails this check and is ignored silently.
                if (!(ComputeResponseHash(data, registrationResponse) == registrationResponse.Hash))
                {
                    return;
                }
                importedValues.IsValid = registrationResponse.IsContractValid;
                importedValues.Maintenance = registrationResponse.LicenseEndsAt;
                importedValues.Registration = data;
                importedValues.Programm = data.Programm;
                // The hash is computed with the configured culture before Registered and
                // LicenseType are assigned.
                importedValues.Hash = Validation.LicenseValidator.ComputeHash(configuration.Culture, importedValues);
                importedValues.Registered = registrationResponse.IsContractValid;
                if (importedValues.IsValid)
                {
                    importedValues.LicenseType = LicenseType.FullVersion;
                    // A valid import takes the same path as a server result: the LicenseRecord
                    // goes to OnLicenseReceived, which caches and persists it. An invalid contract
                    // publishes nothing.
                    EventBus.Instance().Resolve2(new LicenseRecord(importedValues, ""));
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Unlike CloseAndUnsubscribe, this leaves the bus handlers bound.
        /// </summary>
        private void CancelRegistration()
        {
            registrationService.ResetRegistration();
            dialogView.CloseDialog();
        }

        /// <summary>
        /// Shows a registration-failed message whose detail includes a character sum of the
        /// server's message. The commands depend on whether the cached values are in trial time,
        /// and a null cache gets the ServerError commands. It changes the view and commands but
        /// does not call ShowDialog.
        /// </summary>
        private void OnServerCallFailed(MessageFlag flag)
        {
            LicMessage licMessage = new LicMessage();
            licMessage.Level = 1;
            licMessage.Message = Resources.Registrierung_ist_fehlgeschlagen;
            string value = "";
            value = Helper.ComputeCharSum(flag.message);
            licMessage.Detail = string.Format(Resources.ServerCallFailed, StringTable.Get(602), value);
            messageView.SetMessage(licMessage);
            if (licenseValues != null && licenseValues.IsInTrialTime)
            {
                dialogView.SetCommands(ToolbarCommands.ServerErrorInTrial());
            }
            else
            {
                dialogView.SetCommands(ToolbarCommands.ServerError());
            }
            dialogView.SetView(messageView);
        }

        /// <summary>
        /// Runs UserDataValidator on the form data and maps the results, by product name, onto the
        /// email, name and serial flags, taking each flag from IsTrial(). Results with other names
        /// are ignored. Finally it publishes BoolHolderOne, which is true only when there are no
        /// violations.
        /// </summary>
        private void ValidateUserData()
        {
            UserDataValidator userDataValidator = new UserDataValidator(configuration);
            userDataValidator.ValidateUser(registrationForm.Data);
            ValidUserData validUserData = new ValidUserData();
            foreach (IProductInfo item in userDataValidator.GetResults())
            {
                if (item.ProductName() == StringTable.Get(760))
                {
                    validUserData.IsEmailValid = item.IsTrial();
                }
                if (item.ProductName() == StringTable.Get(774))
                {
                    validUserData.IsNameValid = item.IsTrial();
                }
                if (item.ProductName() == StringTable.Get(790))
                {
                    validUserData.IsSerialValid = item.IsTrial();
                }
            }
            registrationForm.ShowValidationResult(validUserData);
            EventBus.Instance().Resolve2(new BoolHolderOne(!userDataValidator.HasValidationViolations()));
        }

        /// <summary>
        /// Shows the failure name, with the description wrapped in two string-table fragments when
        /// one is present, and switches to the RegistrationFailed commands.
        /// </summary>
        private void OnRegistrationFailed(LabeledItem item)
        {
            dialogView.SetCommands(ToolbarCommands.RegistrationFailed());
            LicMessage licMessage = new LicMessage();
            licMessage.Level = 1;
            licMessage.Message = Resources.Registrierung_ist_fehlgeschlagen;
            licMessage.Detail = item.GetName();
            if (!string.IsNullOrEmpty(item.GetDescription()))
            {
                licMessage.Detail = licMessage.Detail + StringTable.Get(802) + item.GetDescription() + StringTable.Get(838);
            }
            messageView.SetMessage(licMessage);
            dialogView.SetView(messageView);
        }

        /// <summary>
        /// Same message layout as OnRegistrationFailed, but the only command offered is Exit.
        /// </summary>
        private void OnDeregistrationFailed(DisplayItem item)
        {
            dialogView.SetCommands(new IToolbarCommand[1]
            {
                new ExitCommand()
            });
            LicMessage licMessage = new LicMessage();
            licMessage.Level = 1;
            licMessage.Message = Resources.RS_DeregistrierungIstFehlgeschlagen;
            licMessage.Detail = item.GetName();
            if (!string.IsNullOrEmpty(item.GetDescription()))
            {
                licMessage.Detail = licMessage.Detail + StringTable.Get(802) + item.GetDescription() + StringTable.Get(838);
            }
            messageView.SetMessage(licMessage);
            dialogView.SetView(messageView);
        }

        /// <summary>
        /// Merges a server license response into the stored license JSON and decides which
        /// follow-up to show. Any exception, including one from missing stored JSON, is swallowed.
        /// </summary>
        private void OnLicenseInfoReceived(LicenseHolder holder)
        {
            try
            {
                string text = serialValidator.GetSerial();
                LicenseValues value = JsonConvert.DeserializeObject<LicenseValues>(text);
                string invalidMarker = StringTable.Get(850);
                string blockedMarker = StringTable.Get(880);
                // Each marker must fill both Info and Hash. A response where only one of them
                // holds a marker goes on to the checks below.
                bool isInvalid = holder.Values.Info == invalidMarker && holder.Values.Hash == invalidMarker;
                bool isBlocked = holder.Values.Info == blockedMarker && holder.Values.Hash == blockedMarker;
                if (isInvalid || isBlocked)
                {
                    // These Programm values are the ones ValidateWithGui and ValidateSilent treat
                    // as invalid or blocked. Maintenance is set to DateTime.MinValue, and the
                    // values are rehashed before being passed to IsSerialValid.
                    value.Programm = (isInvalid ? StringTable.Get(484) : StringTable.Get(496));
                    value.Maintenance = DateTime.MinValue;
                    value.Hash = Validation.LicenseValidator.ComputeHash(configuration.Culture, value);
                    text = JsonConvert.SerializeObject(value);
                    serialValidator.IsSerialValid(text);
                    // The rejection dialog appears only in GUI mode. In silent mode the rewritten
                    // values are passed on without a message.
                    if (!configuration.GetIsEnabled())
                    {
                        string serial = value.Registration.Serial;
                        LicMessage licMessage = new LicMessage();
                        licMessage.Level = 1;
                        string detail = Resources.RS_DasProgrammKannNichtGestartetWerden;
                        if (isInvalid)
                        {
                            detail += string.Format(Resources.RS_DieSN_istUngueltig, serial);
                        }
                        if (isBlocked)
                        {
                            detail += string.Format(Resources.RS_DieSN_istGesperrt, serial);
                        }
                        licMessage.Message = Resources.Es_ist_ein_Fehler_aufgetreten;
                        licMessage.Detail = detail;
                        messageView.SetMessage(licMessage);
                        dialogView.SetView(messageView);
                        dialogView.SetCommands(ToolbarCommands.SerialRejected());
                        dialogView.ShowDialog();
                    }
                    return;
                }
                // For this Hash value, Info is taken as the new machine, and the values are
                // rehashed and passed to IsSerialValid without any dialog.
                if (holder.Values.Hash == StringTable.Get(910))
                {
                    value.Registration.Machine = holder.Values.Info;
                    value.Hash = Validation.LicenseValidator.ComputeHash(configuration.Culture, value);
                    text = JsonConvert.SerializeObject(value);
                    serialValidator.IsSerialValid(text);
                    return;
                }
                // These fields are copied before the hash check, so IsResponseHashValid hashes the
                // server's Maintenance date.
                value.Maintenance = holder.Values.Maintenance;
                value.IsValid = holder.Values.IsValid;
                value.UnRegisterable = holder.Values.UnRegisterable;
                string convertedUserName = ConvertToUtf8(value.Registration.UserName);
                if (IsResponseHashValid(holder, value, convertedUserName))
                {
                    value.Hash = Validation.LicenseValidator.ComputeHash(configuration.Culture, value);
                    text = JsonConvert.SerializeObject(value);
                    serialValidator.IsSerialValid(text);
                    if (holder.Values.LicStatus2 == LicStatus2.ShowUrl)
                    {
                        try
                        {
                            // A malformed Info makes the Uri constructor throw, and the catch
                            // returns quietly. The values were already passed to IsSerialValid
                            // before this point.
                            Uri uri = new Uri(holder.Values.Info);
                            if (uri != null)
                            {
                                urlDialogView.SetUrl(uri);
                                if (!configuration.GetIsEnabled())
                                {
                                    SubscribeEvents();
                                    dialogView.SetView(urlDialogView);
                                    dialogView.SetCommands(ToolbarCommands.Close());
                                    dialogView.ShowDialog();
                                }
                            }
                            return;
                        }
                        catch
                        {
                            return;
                        }
                    }
                    if (holder.Values.LicStatus2 == LicStatus2.ShowText)
                    {
                        // ShowText and ShowUrl respect silent mode, but the ShowProgress branch
                        // below shows its dialog in either mode.
                        if (!configuration.GetIsEnabled())
                        {
                            LicMessage licMessage2 = new LicMessage();
                            licMessage2.Detail = holder.Values.Info;
                            messageView.SetMessage(licMessage2);
                            dialogView.SetView(messageView);
                            dialogView.SetCommands(ToolbarCommands.Close());
                            dialogView.ShowDialog();
                        }
                    }
                    else if (holder.Values.LicStatus2 == LicStatus2.ShowProgress)
                    {
                        // Counts days to 30 days past Maintenance using DateTime.Today rather than
                        // timeService. Negative values are clamped: maintenance 10 days ago gives
                        // 20, and 40 days ago gives -10, which becomes 0.
                        int remainingDays = (holder.Values.Maintenance.AddDays(30.0) - DateTime.Today).Days;
                        if (remainingDays < 0)
                        {
                            remainingDays = 0;
                        }
                        progressView.Progress(remainingDays);
                        // The string-table placeholder in Info is replaced with the day count. The
                        // detail is cleared after the dialog closes so it does not carry over to
                        // the next use of the progress view.
                        progressView.SetDetail(holder.Values.Info.Replace(StringTable.Get(956), remainingDays.ToString()));
                        progressView.SetMessage("");
                        dialogView.SetView(progressView);
                        dialogView.SetCommands(ToolbarCommands.Close());
                        dialogView.ShowDialog();
                        progressView.SetDetail("");
                    }
                }
                else if (holder.Values.Hash.Contains(StringTable.Get(966)))
                {
                    value.IsTampered = true;
                    value.Registered = false;
                    value.IsValid = false;
                    value.LicenseType = LicenseType.None;
                    value.Hash = StringTable.Get(972);
                    text = JsonConvert.SerializeObject(value);
                    serialValidator.IsSerialValid(text);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Accepts the response when any of three MD5 Base64 candidates matches its Hash: the
        /// format with the raw user name, the same format with the converted user name, or a
        /// concatenation that formats Maintenance with the invariant culture. string.Format without
        /// a provider uses the current culture, so only the third candidate does not depend on the
        /// culture.
        /// </summary>
        private static bool IsResponseHashValid(LicenseHolder holder, LicenseValues values, string convertedUserName)
        {
            string other = Helper.ComputeMd5Base64(string.Format(StringTable.Get(978), values.Registration.UserName, values.Registration.Serial, values.Maintenance, values.Registration.Machine));
            string other2 = Helper.ComputeMd5Base64(values.Programm + values.Registration.Serial + values.Maintenance.ToString(CultureInfo.InvariantCulture) + values.Registration.Machine);
            string other3 = Helper.ComputeMd5Base64(string.Format(StringTable.Get(978), convertedUserName, values.Registration.Serial, values.Maintenance, values.Registration.Machine));
            return other.Equals(holder.Values.Hash) || other3.Equals(holder.Values.Hash) || other2.Equals(holder.Values.Hash);
        }

        /// <summary>
        /// Encodes with the system default encoding and decodes the bytes as UTF-8. An ASCII-only
        /// name comes back unchanged, so the first and third hash candidates are then equal.
        /// </summary>
        private static string ConvertToUtf8(string text)
        {
            return Encoding.UTF8.GetString(Encoding.Default.GetBytes(text));
        }

        /// <summary>
        /// Reports the released serial and offers to copy it or exit.
        /// </summary>
        private void OnSerialReleased(SerialHolder holder)
        {
            messageView.SetMessage(new LicMessage
            {
                Level = 0,
                Message = Resources.Die_Seriennummer_ist_freigegeben,
                Detail = string.Format(Resources.Die_Seriennummer_ist_freigegeben_detail, holder.serial)
            });
            dialogView.SetCommands(new IToolbarCommand[2]
            {
                new CopySerialCommand(holder.serial),
                new ExitCommand()
            });
            dialogView.SetView(messageView);
        }

        /// <summary>
        /// Always publishes BoolHolderFour(true) first, pairing with the false that
        /// StartRegistration publishes. It is reached by server results and by OnImportLicenseFile.
        /// </summary>
        private void OnLicenseReceived(LicenseRecord record)
        {
            EventBus.Instance().Resolve2(new BoolHolderFour(true));
            if (record.GetValues().IsValid)
            {
                // Valid values become the cache and are serialized for IsSerialValid before the
                // success view appears, and BoolHolderTwo(true) is published last.
                string text = JsonConvert.SerializeObject(record.GetValues());
                licenseValues = record.GetValues();
                serialValidator.IsSerialValid(text);
                messageView.SetMessage(new LicMessage
                {
                    Level = 0,
                    Message = Resources.Das_Programm_ist_registriert,
                    Detail = Resources.RegistrationSuccess
                });
                dialogView.SetCommands(ToolbarCommands.Close());
                dialogView.SetView(messageView);
                EventBus.Instance().Resolve2(new BoolHolderTwo(true));
            }
            else
            {
                // Invalid values only change the progress text to the error plus the record's
                // token. The view and commands stay as they were.
                progressView.SetMessage(Resources.Es_ist_ein_Fehler_aufgetreten + Environment.NewLine + record.GetToken());
            }
        }

        /// <summary>
        /// Resets the service and fills the form from a fresh validation, choosing Registered or
        /// Unregistered commands. The form is read-only when registered. It places the form in the
        /// dialog but does not show the dialog.
        /// </summary>
        private void ShowRegistration()
        {
            SubscribeEvents();
            registrationService.ResetRegistration();
            dialogView.SetCommands(ToolbarCommands.Unregistered());
            LicenseValues currentValues = licenseValidator.Validate();
            if (currentValues.Registered)
            {
                dialogView.SetCommands(ToolbarCommands.Registered());
            }
            registrationForm.SetRegistration(currentValues.Registration);
            // Programm comes from the configuration, not from the stored registration.
            registrationForm.Data.Programm = configuration.Programm;
            registrationForm.SetReadOnly(currentValues.Registered);
            // Run before showing the form so that the validation indicators and BoolHolderOne
            // match the loaded data.
            ValidateUserData();
            dialogView.SetView(registrationForm);
        }

        /// <summary>
        /// Renews only when the stored hash matches a recomputation with the configured culture,
        /// and always returns a fresh Validate result rather than the input. After the first call
        /// on an instance, isValidating makes every later call return its input untouched.
        /// </summary>
        private LicenseValues RenewIfValid(LicenseValues values)
        {
            if (isValidating)
            {
                return values;
            }
            isValidating = true;
            if (values.Hash == Validation.LicenseValidator.ComputeHash(configuration.Culture, values))
            {
                registrationService.RenewLicense(values.Registration);
            }
            return licenseValidator.Validate();
        }

        /// <summary>
        /// Publishes BoolHolderFour(false), shows progress at 30 and then registers the form data.
        /// The result arrives through the bus handlers.
        /// </summary>
        private void StartRegistration()
        {
            EventBus.Instance().Resolve2(new BoolHolderFour(false));
            UserData data = registrationForm.Data;
            progressView.SetMessage(Resources.Registriere_____);
            progressView.Progress(30);
            dialogView.SetView(progressView);
            registrationService.Register(data);
        }

        /// <summary>
        /// After this, isSubscribed is false, so the next entry point binds the handlers again.
        /// </summary>
        private void CloseAndUnsubscribe()
        {
            registrationService.ResetRegistration();
            dialogView.CloseDialog();
            UnsubscribeEvents();
        }

        /// <summary>
        /// Detaches the form's Changed handler, passes each bus handler to Subscribe and clears
        /// isSubscribed. It then disposes the EventBus instance, which is shared by every user of
        /// EventBus.Instance().
        /// </summary>
        private void UnsubscribeEvents()
        {
            registrationForm.Changed -= OnRegistrationFormChanged;
            EventBus.Instance().Subscribe<TextHolder>(OnCloseRequested);
            EventBus.Instance().Subscribe<EmptyModelOne>(OnCancelRequested);
            EventBus.Instance().Subscribe<EmptyModelFour>(OnAbortRequested);
            EventBus.Instance().Subscribe<EmptyModelTwo>(OnRegisterRequested);
            EventBus.Instance().Subscribe<EmptyModelThree>(OnShowRegistrationRequested);
            EventBus.Instance().Subscribe<LicenseRecord>(OnLicenseReceived);
            EventBus.Instance().Subscribe<SerialHolder>(OnSerialReleased);
            EventBus.Instance().Subscribe<LabeledItem>(OnRegistrationFailed);
            EventBus.Instance().Subscribe<DisplayItem>(OnDeregistrationFailed);
            EventBus.Instance().Subscribe<LicenseHolder>(OnLicenseInfoReceived);
            EventBus.Instance().Subscribe<MessageFlag>(OnServerCallFailed);
            EventBus.Instance().Subscribe<EmptyModelSix>(OnImportLicenseFile);
            EventBus.Instance().Subscribe<EmptyModelFive>(OnDeregisterRequested);
            isSubscribed = false;
            EventBus.Instance().Dispose();
        }

        /// <summary>
        /// Disposing also runs UnsubscribeEvents, and with it the disposal of the shared EventBus
        /// instance.
        /// </summary>
        public void Dispose()
        {
            UnsubscribeEvents();
        }
        /// <summary>
        /// Sets the initial process-wide flags: first validation pending, no maintenance flag, no
        /// subscription.
        /// </summary>
        static LicenseManager()
        {
            isFirstValidation = true;
            exeUpdatedAfterMaintenance = false;
            isSubscribed = false;
        }

        /// <summary>
        /// The TextHolder payload is ignored. Any close request closes the dialog and unbinds the
        /// handlers.
        /// </summary>
        private void OnCloseRequested(TextHolder request)
        {
            CloseAndUnsubscribe();
        }

        /// <summary>
        /// Cancel and abort requests both reset the registration and close the dialog, keeping the
        /// handlers bound.
        /// </summary>
        private void OnCancelRequested(EmptyModelOne request)
        {
            CancelRegistration();
        }

        private void OnAbortRequested(EmptyModelFour request)
        {
            CancelRegistration();
        }

        /// <summary>
        /// Starts registration with whatever the form currently holds. The form's validity is not
        /// checked again here.
        /// </summary>
        private void OnRegisterRequested(EmptyModelTwo request)
        {
            StartRegistration();
        }

        private void OnShowRegistrationRequested(EmptyModelThree request)
        {
            ShowRegistration();
        }

        /// <summary>
        /// Every form change revalidates the data, which refreshes the indicators and republishes
        /// BoolHolderOne.
        /// </summary>
        private void OnRegistrationFormChanged(object sender, EventArgs e)
        {
            ValidateUserData();
        }
    }
}

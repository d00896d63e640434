/*
 * Sends a user's registration data as JSON to the configured registration server and turns the
 * replies into license events on the shared event bus. Register, UnRegister and Reactivate post
 * asynchronously, keep the client in webClientSmith and start one shared timer whose Elapsed
 * handler cancels that pending upload. Each of their completion handlers stops the timer first.
 * RenewLicense posts synchronously and hands the reply to AnalyzeResponse, unless the data's
 * machine id differs from this machine's. Register and UnRegister keep the data in CurrentUser,
 * which the handlers read back later, so a second call before the first reply replaces it.
 */
using System;
using System.Net;
using System.Reflection;
using System.Timers;
using QuareTix.Lm;
using QuareTix.Lm.Helpers;
using QuareTix.Lm.Properties;
using Events;
using Licensing.Validation;
using Machine;
using Messaging.Bus;
using Models.Display;
using Models.Items;
using Models.LicenseHolding;
using Models.Messages;
using Models.Records;
using Models.Serials;
using Networking;
using Newtonsoft.Json;
using Registration;
using StringResources;
using YUW92oKQl1aKFgYqf5e;

namespace Licensing.Registration
{
	internal class RegistrationClient : IRegistrationService
	{
		private readonly CpConfiguration configuration;
		private readonly IMachineIdentity machineIdentity;

		private readonly ITimeService timeService;

		/// <summary>
		/// Set by Register and UnRegister and read back when their replies arrive, because the
		/// async completion handlers receive only the server's reply.
		/// </summary>
		internal UserData CurrentUser;

		/// <summary>
		/// Holds the client of the most recent async upload so TimerElapsed and ResetRegistration
		/// can cancel it; only one pending request is tracked at a time.
		/// </summary>
		private WebClient webClientSmith;

		private readonly Timer timeoutTimer;

		/// <summary>
		/// Milliseconds; the same 8000 serves as the timer interval and as the web client's own
		/// timeout.
		/// </summary>
		private int timeout;

		public event EventHandler<RegistrationEventArgs> RegistrationResultReady;

		public RegistrationClient(CpConfiguration cpConfiguration, IMachineIdentity platformServices, ITimeService timeService)
		{
			timeout = 8000;
			configuration = cpConfiguration;
			machineIdentity = platformServices;
			this.timeService = timeService;
			// Gives async uploads a second limit: after 8000 ms TimerElapsed cancels the upload,
			// so its completion handler runs with Cancelled set.
			timeoutTimer = new Timer {Interval = timeout};
			timeoutTimer.Elapsed += TimerElapsed;
		}

		/// <summary>
		/// The second header carries the current culture's two-letter language code, e.g. "de"
		/// under a German culture.
		/// </summary>
		private TimeoutWebClient CreateWebClient()
		{
			var webClient = new TimeoutWebClient();
			webClient.SetTimeout(timeout);
			webClient.Headers.Add(StringTable.wkZluvAhJL(135497044 ^ 135499164), StringTable.wkZluvAhJL(1617274462 ^ -1272319007 ^ -733192869));
			webClient.Headers.Add(StringTable.wkZluvAhJL(1706891088 ^ 1706892888), System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName);
			return webClient;
		}

		/// <summary>
		/// The outcome arrives in RegisterCompleted, not as a return value; the CPU id is written
		/// into data before serializing so the server receives this machine's id.
		/// </summary>
		public void Register(UserData data)
		{
			CurrentUser = data;
			CurrentUser.Machine = machineIdentity.GetCpuId();
			string value = JsonConvert.SerializeObject(data);
			// These handlers cover only starting the upload, e.g. a malformed server URI; a
			// TimeoutException becomes an Information item, anything else a Trace item.
			try
			{
				Uri address = new Uri(configuration.RegistrationServer + StringTable.wkZluvAhJL(-1979508379 ^ -1979510671));
				using (WebClient webClient = CreateWebClient())
				{
					webClient.UploadStringCompleted += RegisterCompleted;
					webClient.UploadStringAsync(address, value);
					// Stored after the upload starts so the timer and ResetRegistration target
					// this request.
					webClientSmith = webClient;
					timeoutTimer.Start();
				}
			}
			catch (TimeoutException ex)
			{
				EventBus.Instance().Resolve2(new LabeledItem(ItemKind.Information, ex.Message, machineIdentity.GetCpuId()));
			}
			catch (Exception ex2)
			{
				EventBus.Instance().Resolve2(new LabeledItem(ItemKind.Trace, ex2.Message, machineIdentity.GetCpuId()));
			}
		}

		/// <summary>
		/// Same flow as Register against another endpoint; the reply goes to UnregisterCompleted
		/// and start errors become DisplayItems.
		/// </summary>
		public void UnRegister(UserData data)
		{
			CurrentUser = data;
			CurrentUser.Machine = machineIdentity.GetCpuId();
			string value = JsonConvert.SerializeObject(data);
			try
			{
				Uri address = new Uri(configuration.RegistrationServer + StringTable.wkZluvAhJL(-1207459493 << 4 ^ -2139480934));
				using (WebClient webClient = CreateWebClient())
				{
					webClient.UploadStringCompleted += UnregisterCompleted;
					webClient.UploadStringAsync(address, value);
					webClientSmith = webClient;
					timeoutTimer.Start();
				}
			}
			catch (TimeoutException ex)
			{
				EventBus.Instance().Resolve2(new DisplayItem(ItemKind.Information, ex.Message, machineIdentity.GetCpuId()));
			}
			catch (Exception ex2)
			{
				EventBus.Instance().Resolve2(new DisplayItem(ItemKind.Trace, ex2.Message, machineIdentity.GetCpuId()));
			}
		}

		/// <summary>
		/// A failed or cancelled upload, including a cancel by the timer, publishes a false
		/// MessageFlag; otherwise the body must be a JSON boolean such as "true".
		/// </summary>
		private void UnregisterCompleted(object sender, UploadStringCompletedEventArgs e)
		{
			timeoutTimer.Stop();
			if (e.Error != null)
			{
				EventBus.Instance().Resolve2(new MessageFlag(machineIdentity.GetCpuId(), false));
				return;
			}
			if (e.Cancelled)
			{
				EventBus.Instance().Resolve2(new MessageFlag(machineIdentity.GetCpuId(), false));
				return;
			}
			bool flag = false;
			try
			{
				flag = JsonConvert.DeserializeObject<bool>(e.Result);
			}
			catch (Exception ex)
			{
				EventBus.Instance().Resolve2(new DisplayItem(ItemKind.Trace, ex.Message, machineIdentity.GetCpuId()));
				return;
			}
			// A false reply joins two resource strings with string-table text and publishes the
			// result as a trace item.
			if (!flag)
			{
				string msg = Resources.Es_ist_ein_Fehler_aufgetreten + StringTable.wkZluvAhJL(2138550738 ^ 2138552470) + Resources.RS_BitteWendenSieSichAnDenSupport + StringTable.wkZluvAhJL(-1584314810 ^ 1870174171 ^ -823535407);
				EventBus.Instance().Resolve2(new DisplayItem(ItemKind.Trace, msg, machineIdentity.GetCpuId()));
				return;
			}
			EventBus.Instance().Resolve2(new SerialHolder(CurrentUser));
			// Serial is cleared only after a successful unregistration and after the SerialHolder
			// has been published.
			CurrentUser.Serial = "";
		}

		/// <summary>
		/// Blocks for up to the client timeout instead of using the timer, adds the entry assembly
		/// version as a header, and ignores every exception, so the caller gets neither a result
		/// nor an error.
		/// </summary>
		public void RenewLicense(UserData data)
		{
			string value = JsonConvert.SerializeObject(data);
			try
			{
				Uri address = new Uri(configuration.RegistrationServer + StringTable.wkZluvAhJL(-634276342 ^ -634273960));
				using (WebClient webClient = CreateWebClient())
				{
					webClient.Headers.Add(StringTable.wkZluvAhJL(613141818 << 4 ^ 1220336340), Assembly.GetEntryAssembly().GetName().Version.ToString());
					string result = webClient.UploadString(address, value);
					string machine = machineIdentity.GetCpuId();
					// On a mismatch the server reply is not analyzed; the request JSON and this
					// machine's id go to PublishMachineMismatch instead.
					if (data.Machine != machine)
					{
						PublishMachineMismatch(value, machine);
					}
					else
					{
						AnalyzeResponse(result);
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Reads the given JSON as a RegistrationResponse and publishes license values from it,
		/// with Hash taken from the string table and Info set to the machine name; any failure is
		/// ignored.
		/// </summary>
		private void PublishMachineMismatch(string json, string machineName)
		{
			try
			{
				RegistrationResponse registrationResponse = JsonConvert.DeserializeObject<RegistrationResponse>(json);
				LicenseValues value = new LicenseValues {IsValid = registrationResponse.IsContractValid, Maintenance = registrationResponse.LicenseEndsAt, LicStatus2 = registrationResponse.LicStatus2, UnRegisterable = registrationResponse.UnRegisterable, Hash = StringTable.wkZluvAhJL(-284050604 ^ -284051238), Info = machineName};
				EventBus.Instance().Resolve2(new LicenseHolder(value));
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// The reply travels through GetSerialCompleted to AnalyzeResponse; errors while starting
		/// the upload are ignored.
		/// </summary>
		public void Reactivate(UserData data)
		{
			string value = JsonConvert.SerializeObject(data);
			try
			{
				Uri address = new Uri(configuration.RegistrationServer + StringTable.wkZluvAhJL(-1584314810 ^ 1870174171 ^ -823535589));
				using (WebClient webClient = CreateWebClient())
				{
					webClient.UploadStringCompleted += GetSerialCompleted;
					webClient.UploadStringAsync(address, value);
					webClientSmith = webClient;
					timeoutTimer.Start();
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Cancelling makes the pending completion handler run with Cancelled set; nothing happens
		/// if no async upload has been started.
		/// </summary>
		public void ResetRegistration()
		{
			try
			{
				if (webClientSmith != null)
				{
					webClientSmith.CancelAsync();
					timeoutTimer.Stop();
				}
			}
			catch (Exception)
			{
			}
		}

		private void TimerElapsed(object sender, ElapsedEventArgs e)
		{
			// Disabled first so the timer fires once per started request; it is restarted by the
			// next Register, UnRegister or Reactivate.
			timeoutTimer.Enabled = false;
			webClientSmith.CancelAsync();
		}

		/// <summary>
		/// Failed or cancelled replies are dropped here without publishing anything.
		/// </summary>
		private void GetSerialCompleted(object sender, UploadStringCompletedEventArgs e)
		{
			timeoutTimer.Stop();
			if (e.Error != null || e.Cancelled)
			{
				return;
			}
			AnalyzeResponse(e.Result);
		}

		/// <summary>
		/// For SerialUnknown or SerialBlocked, Info and Hash both get a fixed string-table value in
		/// place of the server's; JSON that fails to parse is ignored.
		/// </summary>
		private void AnalyzeResponse(string json)
		{
			try
			{
				RegistrationResponse registrationResponse = JsonConvert.DeserializeObject<RegistrationResponse>(json);
				LicenseValues licenseValues = new LicenseValues();
				licenseValues.IsValid = registrationResponse.IsContractValid;
				licenseValues.Maintenance = registrationResponse.LicenseEndsAt;
				licenseValues.Hash = registrationResponse.Hash;
				licenseValues.LicStatus2 = registrationResponse.LicStatus2;
				licenseValues.Info = registrationResponse.Info;
				licenseValues.UnRegisterable = registrationResponse.UnRegisterable;
				if (registrationResponse.Status == LicStatus.SerialUnknown)
				{
					licenseValues.Info = StringTable.wkZluvAhJL(-35255568 << 3 ^ -282045230);
					licenseValues.Hash = licenseValues.Info;
				}
				if (registrationResponse.Status == LicStatus.SerialBlocked)
				{
					licenseValues.Info = StringTable.wkZluvAhJL(-37238538 ^ -37237882);
					licenseValues.Hash = licenseValues.Info;
				}
				EventBus.Instance().Resolve2(new LicenseHolder(licenseValues));
			}
			catch (Exception)
			{
			}
		}

		private void ReportErrorToSupport(string error)
		{
		}

		/// <summary>
		/// A result that starts as failed stays failed with no message if parsing or
		/// CreateResultFromResponse throws; any unsuccessful result's message is then published as
		/// a trace item, while success is published inside CreateResultFromResponse.
		/// </summary>
		private void RegisterCompleted(object sender, UploadStringCompletedEventArgs e)
		{
			timeoutTimer.Stop();
			if (e.Error != null)
			{
				EventBus.Instance().Resolve2(new MessageFlag(machineIdentity.GetCpuId(), false));
			}
			else
			{
				if (e.Cancelled)
				{
					EventBus.Instance().Resolve2(new MessageFlag(machineIdentity.GetCpuId(), false));
					return;
				}
				RegistrationEventArgs eventArgs = new RegistrationEventArgs();
				eventArgs.SetSucceeded(false);
				eventArgs.SetResponse(null);
				RegistrationEventArgs resultArgs = eventArgs;
				try
				{
					RegistrationResponse response = JsonConvert.DeserializeObject<RegistrationResponse>(e.Result);
					resultArgs = CreateResultFromResponse(response);
				}
				catch (Exception ex)
				{
					ReportErrorToSupport(ex.Message);
					EventBus.Instance().Resolve2(new LabeledItem(ItemKind.Trace, ex.Message, machineIdentity.GetCpuId()));
				}
				if (!resultArgs.GetSucceeded())
				{
					ReportErrorToSupport(resultArgs.GetMessage());
					EventBus.Instance().Resolve2(new LabeledItem(ItemKind.Trace, resultArgs.GetMessage(), machineIdentity.GetCpuId()));
				}
			}
		}

		/// <summary>
		/// Builds license values from the reply and CurrentUser, checks maintenance against the
		/// executable's last write time, and on a valid contract publishes a LicenseRecord with the
		/// server message; otherwise it picks a message from the reply status.
		/// </summary>
		internal RegistrationEventArgs CreateResultFromResponse(RegistrationResponse response)
		{
			LicenseValues licenseValues = new LicenseValues();
			RegistrationEventArgs eventArgs = new RegistrationEventArgs();
			eventArgs.SetSucceeded(false);
			eventArgs.SetResponse(null);
			RegistrationEventArgs result = eventArgs;
			ReportErrorToSupport(response.ToString());
			licenseValues.IsValid = response.IsContractValid;
			licenseValues.Maintenance = response.LicenseEndsAt;
			licenseValues.Registration = CurrentUser;
			licenseValues.Programm = CurrentUser.Programm;
			// The hash is computed here, before Registered, UnRegisterable and LicenseType are
			// assigned below.
			licenseValues.Hash = LicenseValidator.ComputeHash(configuration.Culture, licenseValues);
			licenseValues.Registered = response.IsContractValid;
			licenseValues.UnRegisterable = response.UnRegisterable;
			// Element 0 is the running program's path; its last write time, not the current clock,
			// is the reference date.
			string commandLineArgs = Environment.GetCommandLineArgs()[0];
			DateTime lastWriteTime = timeService.GetLastWriteTime(commandLineArgs);
			if (licenseValues.IsValid)
			{
				// A 14-day grace period: with maintenance ending on day 0 and the executable
				// written on day 15, day 14 is earlier, so maintenance counts as expired; written
				// on day 14 it still passes.
				if (licenseValues.Maintenance.AddDays(14.0) < lastWriteTime)
				{
					licenseValues.IsValid = false;
					eventArgs.SetMessage(Resources.RS_Wartung_Ist_Abgelaufen);
					eventArgs.SetSucceeded(false);
					return eventArgs;
				}
			}
			if (licenseValues.IsValid)
			{
				licenseValues.LicenseType = LicenseType.FullVersion;
				eventArgs.SetSucceeded(true);
				EventBus.Instance().Resolve2(new LicenseRecord(licenseValues, response.Message));
			}
			else
			{
				// For an invalid contract, known statuses get a resource message and any other
				// status uses the server's own message.
				switch (response.Status)
				{
					case LicStatus.AllreadyRegistered:
						eventArgs.SetMessage(Resources.AllreadyRegistered);
						break;
					case LicStatus.SerialUnknown:
						eventArgs.SetMessage(Resources.SerialUnknown);
						break;
					case LicStatus.SerialBlocked:
						eventArgs.SetMessage(Resources.SerialBlocked);
						break;
					default:
						eventArgs.SetMessage(response.Message);
						break;
				}
			}
			return result;
		}
	}
}

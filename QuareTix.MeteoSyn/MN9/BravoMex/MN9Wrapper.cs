/*
 * Runs weather and solar calculations for one site through a native library and turns the results
 * into a managed persistent-data object. MeteonormResultBuffer owns one calculation: its
 * constructor builds a native input, computes at once, copies the result struct and checks its
 * status, and the caller must export with CreateNewPersistendDataObject before Dispose frees both
 * native blocks. MN9Wrapper is a lazily created singleton that finds and loads the native DLL,
 * initialises it with a data directory, and runs diagnostics when that fails. Its Get…ClimateData
 * methods initialise on demand, then run the create, export and dispose sequence on a buffer, and
 * can copy the results into the caller's location.
 */
using QuareTix.MeteoSyn.Api;
using QuareTix.MeteoSyn.Api.Helper;
using QuareTix.MeteoSyn.Api.Models;
using QuareTix.MeteoSyn.Api.Models.Meteonorm9;
using log4net;
using static MN9.SelraTor.OriginalMethodsAndClasses;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BravoMex.Common;

namespace MN9.BravoMex
{
    /// <summary>
    /// Represents an isolated meteorological calculation context for a specific geographic location.
    /// <para>
    /// Each instance of this class manages its own computation session, including the input parameters,
    /// internal memory pointers and log output.
    /// </para>
    /// <para>
    /// This class is typically used for generating climate or solar data (e.g., via Meteonorm) for a single
    /// site defined by latitude and longitude. It handles memory management, error collection, and result
    /// transformation into a .NET-friendly structure, including export to <see cref="MeteonormPersistentData"/>.
    /// </para>
    /// <para>
    /// Typical usage involves:
    /// <list type="number">
    /// <item>Creating a new instance with the desired latitude and longitude.</item>
    /// <item>Running the computation.</item>
    /// <item>Retrieving the result object and exporting it via <see cref="CreateNewPersistendDataObject"/>.</item>
    /// <item>Disposing the instance to release unmanaged memory.</item>
    /// </list>
    /// </para>
    /// </summary>
    internal class MeteonormResultBuffer : IDisposable
    {
        /// <summary>
        /// Severity of a session log entry; GetAllLogsExceptInfos drops Info and keeps Warning and
        /// Error.
        /// </summary>
        public enum LogLevel
        {
            Info,
            Warning,
            Error
        }

        /// <summary>
        /// One session log line. The timestamp is taken in local time when the entry is built, not
        /// when it is printed.
        /// </summary>
        public class LogEntry
        {
            public LogLevel Level { get; }
            public string Message { get; }
            public DateTime Timestamp { get; }

            public LogEntry(LogLevel level, string message)
            {
                Level = level;
                Message = message;
                Timestamp = DateTime.Now;
            }

            /// <summary>
            /// Formats as time, level and message, e.g. "[14:03:07:1234] [Warning] Input is not
            /// defined."; the fourth field is ten-thousandths of a second.
            /// </summary>
            public override string ToString() => $"[{Timestamp.ToString("HH:mm:ss:ffff")}] [{Level}] {Message}";
        }

        /// <summary>
        /// Logs of the calculation session.
        /// </summary>
        public List<LogEntry> Log { get; set; } = new List<LogEntry>();

        /// <summary>
        /// Pointer to the input structure in unmanaged memory. Must be freed after use.
        /// </summary>
        private nint? InputPtr;

        /// <summary>
        /// Pointer to the result structure in unmanaged memory. Must be freed after use.
        /// </summary>
        private nint? ResultPtr;

        /// <summary>
        /// Contains the converted .NET structure of the native result.
        /// </summary>
        public MnResult? ResultData { get; set; }

        /// <summary>
        /// Indicates whether the calculation completed without critical errors.
        /// </summary>
        public bool? StatusOk { get; set; }

        /// <summary>
        /// Stops Dispose from freeing the native blocks a second time. Reset sets it back to false
        /// so that a buffer used for a new calculation can be released again.
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// Kept so that the export can scale the GHI sum: minute results are divided by 60 before
        /// P10/P90 are worked out.
        /// </summary>
        private MnFrequency resultFrequency = MnFrequency.HOURLY;

        /// <summary>
        /// Specifies whether solar radiation data under Meteonorm shall be provided at hourly or minutely intervals.
        /// </summary>
        public MeteonormResultBuffer(double Lat, double Lon,
            MnFrequency frequency = MnFrequency.HOURLY,
            MnSituation situation = MnSituation.MN_SITUATION_OPEN)
        {
            // The calculation runs inside the constructor, so every constructed buffer already
            // holds native memory and must be disposed.
            GenerateResult(Lat, Lon, frequency, situation);
        }

        /// <summary>
        /// Helper constructor that takes a monthly-global-horizontal-irradiance (GHI) vector for calibrating the solar data yield
        /// </summary>
        public MeteonormResultBuffer(LocationWithMonthlyValues location,
            MnFrequency frequency = MnFrequency.HOURLY,
            MnSituation situation = MnSituation.MN_SITUATION_OPEN)
        {
            // Same as the lat/lon constructor, but the calculation is calibrated with the
            // location's monthly GHI values before it runs.
            GenerateInterpolatedResultFromMonthlyValues(location, frequency, situation);
        }

        /// <summary>
        /// Allocates a new native input block each time it is called and stores its handle in
        /// InputPtr. SetInputFree releases it during Dispose.
        /// </summary>
        private void GenerateInputFromLatLon(double lat, double lon, MnSituation situation)
        {
            LogMessage(LogLevel.Info, $"Create InputPtr for Lat {lat} Lon {lon} Situation {situation}.");
            InputPtr = mn_input_new();
            mn_input_set_latitude(InputPtr.Value, lat);
            mn_input_set_longitude(InputPtr.Value, lon);
            mn_input_set_situation(InputPtr.Value, situation);
        }

        /// <summary>
        /// Main method for computing radiation data using Lat and Lon
        /// </summary>
        public void GenerateResult(double lat, double lon, MnFrequency frequency, MnSituation situation)
        {
            // Clears the status and the log first, so that Validate and the export only see this
            // run's messages.
            Reset();
            GenerateInputFromLatLon(lat, lon, situation);
            LogMessage(LogLevel.Info, $"Start calculation with frequency {frequency}.");

            // The frequency is set on the native input and also remembered locally, because the
            // native result does not tell the export which interval was used.
            mn_input_set_frequency(InputPtr.Value, frequency);
            resultFrequency = frequency;

            // mn_compute returns a new native result block. Its handle is kept in ResultPtr so
            // that SetResultFree can release it later.
            ResultPtr = mn_compute(InputPtr.Value);

            LoadResultFromPointer();

            LogMessage(LogLevel.Info, $"Results assigned to temporary memory addresses : InputPtr {InputPtr.Value} , ResultPtr {ResultPtr.Value}");

            // StatusOk gates every Get… accessor, so it must be set here, after the result struct
            // has been loaded.
            StatusOk = Validate();
        }

        /// <summary>
        /// If a set of monthly mean values for the GHI sum is known, these can be provided as an alternative input for a more accurate calculation.
        /// </summary>
        public void GenerateInterpolatedResultFromMonthlyValues(LocationWithMonthlyValues locationWithMonthlyValues, MnFrequency frequency, MnSituation situation)
        {
            Reset();
            GenerateInputFromLatLon(locationWithMonthlyValues.location.Lat, locationWithMonthlyValues.location.Lon, situation);
            LogMessage(LogLevel.Info, $"Start calculation with frequency {frequency}.");

            mn_input_set_frequency(InputPtr.Value, frequency);
            resultFrequency = frequency;

            // Negative and zero months become 0 rather than being removed, so the array keeps its
            // month order, e.g. [120.5, -3, 0] becomes [120.5f, 0f, 0f].
            var data_localArray = ToMonthlyArray(locationWithMonthlyValues.G);

            // The count given to the native side is fixed at 12, one value per month, whatever the
            // length of G.
            nuint n_localArray = 12;

            var mnValuesPtr = mn_values_new(data_localArray, n_localArray);

            var opStatus = mn_input_set_imported_monthly_global_horizontal_irradiance(InputPtr.Value, mnValuesPtr);
            // If the monthly values are rejected, mn_compute is skipped and ResultPtr is not set.
            // LoadResultFromPointer then logs an error, Validate returns false, and the export
            // reports COMPUTATION_FAILED.
            if (opStatus == MnStatus.OK)
                ResultPtr = mn_compute(InputPtr.Value);
            else
                LogMessage(LogLevel.Error, "The monthly global radiation values could not be transferred to Meteonorm. Transmitted values :  " + string.Join(";", data_localArray.Select(g => g.ToString())));

            LoadResultFromPointer();

            LogMessage(LogLevel.Info, $"Results assigned to temporary memory addresses : InputPtr {InputPtr.Value} , ResultPtr {ResultPtr}");

            StatusOk = Validate();
        }

        /// <summary>
        /// Converts an double array into an array of floats with non-positive values set to 0
        /// </summary>
        public float[] ToMonthlyArray(double[] ghiVals)
        {
            // Non-positive months are zeroed rather than dropped, so every month keeps its place.
            return ghiVals.Select(g => g > 0 ? (float)g : 0f).ToArray();
        }

        /// <summary>
        /// Reads the ResultPointer into ResultData
        /// </summary>
        private void LoadResultFromPointer()
        {
            // Marshal.PtrToStructure copies the native result struct into ResultData. The series
            // inside it are still native pointers, which the Get… methods read until Dispose frees
            // them.
            if (ResultPtr.HasValue)
            {
                ResultData = Marshal.PtrToStructure<MnResult>(ResultPtr.Value);
                LogMessage(LogLevel.Info, "Calculation completed.");
            }
            else
            {
                LogMessage(LogLevel.Error, "Calculation did not return a valid result pointer.");
            }
        }

        /// <summary>
        /// Validates the calculation result and logs any error or warning.
        /// </summary>
        /// <returns>True if the result is valid and error-free; otherwise, false.</returns>
        private bool Validate()
        {
            // Any status other than OK makes the result invalid. The switch only adds a more
            // specific log line, and its Warning or Error level does not change the false return.
            if (ResultData.HasValue)
            {
                // The error record is part of the copied result struct, so its status can be read
                // without another native call.
                var error = ResultData.Value.error;

                if (error.status != MnStatus.OK)
                {
                    // The native message is logged first, followed by the module's own text for
                    // that status.
                    LogMessage(LogLevel.Error, $"Error ({error.status}): {error.GetMessage()}");

                    switch (error.status)
                    {
                        case MnStatus.INTERNAL_ERROR:
                            LogMessage(LogLevel.Error, "Internal error in module.");
                            break;
                        case MnStatus.NOT_INITIALIZED:
                            LogMessage(LogLevel.Warning, "Module has not been initialized.");
                            break;
                        case MnStatus.INITIALIZATION_FAILED:
                            LogMessage(LogLevel.Warning, "Module initialization failed.");
                            break;
                        case MnStatus.COMPUTATION_FAILED:
                            LogMessage(LogLevel.Error, "Computation could not be performed.");
                            break;
                        case MnStatus.INPUT_UNDEFINED:
                            LogMessage(LogLevel.Warning, "Input is not defined.");
                            break;
                        case MnStatus.INPUT_INVALID:
                            LogMessage(LogLevel.Error, "Input is invalid.");
                            break;
                        case MnStatus.VALUES_UNDEFINED:
                            LogMessage(LogLevel.Warning, "Required values are not defined.");
                            break;
                        case MnStatus.VALUES_INVALID:
                            LogMessage(LogLevel.Error, "Required values are invalid.");
                            break;
                        case MnStatus.LATITUDE_UNDEFINED:
                            LogMessage(LogLevel.Warning, "Latitude is not defined.");
                            break;
                        case MnStatus.LATITUDE_OUT_OF_RANGE:
                            LogMessage(LogLevel.Error, "Latitude is out of valid range.");
                            break;
                        case MnStatus.LONGITUDE_UNDEFINED:
                            LogMessage(LogLevel.Warning, "Longitude is not defined.");
                            break;
                        case MnStatus.LONGITUDE_OUT_OF_RANGE:
                            LogMessage(LogLevel.Error, "Longitude is out of valid range.");
                            break;
                        case MnStatus.ALTITUDE_OUT_OF_RANGE:
                            LogMessage(LogLevel.Warning, "Altitude is out of valid range.");
                            break;
                        case MnStatus.TIME_ZONE_INVALID:
                            LogMessage(LogLevel.Error, "Invalid time zone specification.");
                            break;
                        case MnStatus.AZIMUTH_OUT_OF_RANGE:
                            LogMessage(LogLevel.Warning, "Azimuth is out of valid range (0–360°).");
                            break;
                        case MnStatus.TILT_OUT_OF_RANGE:
                            LogMessage(LogLevel.Warning, "Tilt angle is out of valid range.");
                            break;
                        case MnStatus.SEED_OUT_OF_RANGE:
                            LogMessage(LogLevel.Warning, "Random seed is out of valid range.");
                            break;
                        case MnStatus.WMO_STATION_NOT_FOUND:
                            LogMessage(LogLevel.Warning, "WMO weather station not found.");
                            break;
                        case MnStatus.HORIZON_OUT_OF_RANGE:
                            LogMessage(LogLevel.Warning, "Horizon data is out of valid range.");
                            break;
                        // Statuses that no case names still fail validation and are logged as
                        // errors.
                        default:
                            LogMessage(LogLevel.Error, "Unknown error status.");
                            break;
                    }

                    return false; // Invalid
                }
                else
                {
                    LogMessage(LogLevel.Info, "Validation successful: Status OK.");
                    return true; // Valid
                }
            }
            else
            {
                // Reached when no result was loaded, e.g. after the monthly values were rejected.
                LogMessage(LogLevel.Error, "No calculation result available.");
                return false; // Invalid
            }
        }

        /// <summary>
        /// Resets the internal state.
        /// </summary>
        private void Reset()
        {
            // Only the status, the disposal flag and the log are cleared. InputPtr, ResultPtr and
            // ResultData keep their values until the next computation overwrites them or Dispose
            // frees them.
            StatusOk = null;
            disposed = false;
            Log.Clear();
        }

        /// <summary>
        /// Gets the global horizontal irradiance (GHI) from the calculation result.
        /// </summary>
        /// <returns>GHI values as a float array.</returns>
        public float[] GetGHI()
        {
            // Reads the native values descriptor (count n and a float pointer) behind the GHI
            // handle, then Marshal.Copy copies n floats into a managed array. The array stays
            // valid after Dispose.
            if (ResultData.HasValue && StatusOk.Value)
            {
                var values = Marshal.PtrToStructure<MnValues>(ResultData.Value.global_horizontal_irradiance);
                int count = (int)values.n;
                var managedArray = new float[count];
                Marshal.Copy(values.values, managedArray, 0, count);
                return managedArray;
            }
            // Returns null when there is no valid result, and the warning is added to the session
            // log.
            LogMessage(LogLevel.Warning, "Could not read out GHI as there is no valid result.");
            return null;
        }

        /// <summary>
        /// Gets the temperature values from the calculation result.
        /// </summary>
        /// <returns>Temperature values as a float array.</returns>
        public float[] GetTemperature()
        {
            // Works the same way as GetGHI, but follows the temperature handle of the result
            // struct.
            if (ResultData.HasValue && StatusOk.Value)
            {
                var values = Marshal.PtrToStructure<MnValues>(ResultData.Value.temperature);
                int count = (int)values.n;
                var managedArray = new float[count];
                Marshal.Copy(values.values, managedArray, 0, count);
                return managedArray;
            }
            // The warning is added to the log that the export collects, so callers see it in the
            // persistent data's Logs.
            LogMessage(LogLevel.Warning, "Could not read out temperature as there is no valid result.");
            return null;
        }

        /// <summary>
        /// Gets the relative humidity from the calculation result.
        /// </summary>
        /// <returns>Relative humidity values as a float array.</returns>
        public float[] GetRelativeHumidity()
        {
            // Copies the relative-humidity series into managed memory the same way GetGHI does.
            if (ResultData.HasValue && StatusOk.Value)
            {
                var values = Marshal.PtrToStructure<MnValues>(ResultData.Value.relative_humidity);
                int count = (int)values.n;
                var managedArray = new float[count];
                Marshal.Copy(values.values, managedArray, 0, count);
                return managedArray;
            }
            LogMessage(LogLevel.Warning, "Could not read out relative humidity as there is no valid result.");
            return null;
        }

        /// <summary>
        /// Gets the wind speed data from the calculation result.
        /// </summary>
        /// <returns>Wind speed values as a float array.</returns>
        public float[] GetWindSpeed()
        {
            // Copies the wind-speed series into managed memory the same way GetGHI does.
            if (ResultData.HasValue && StatusOk.Value)
            {
                var values = Marshal.PtrToStructure<MnValues>(ResultData.Value.wind_speed);
                int count = (int)values.n;
                var managedArray = new float[count];
                Marshal.Copy(values.values, managedArray, 0, count);
                return managedArray;
            }
            LogMessage(LogLevel.Warning, "Could not read out wind speed data as there is no valid result.");
            return null;
        }

        /// <summary>
        /// Builds the managed export from the loaded result. It must run before Dispose, because
        /// SetResultFree clears ResultData and frees the native series that the getters read. The
        /// scalar fields are copied even when the status is not OK, while the series stay null in
        /// that case.
        /// </summary>
        public MeteonormPersistentData CreateNewPersistendDataObject()
        {
            MeteonormPersistentData persistentData = new MeteonormPersistentData();

            // No result was loaded (e.g. the monthly values were rejected): an invalid result.
            if (!ResultData.HasValue)
            {
                // A missing result is reported as COMPUTATION_FAILED with a fixed message. Only
                // the warnings and errors are attached as logs.
                persistentData.ErrorCode = MnStatus.COMPUTATION_FAILED;
                persistentData.ErrorMessage = "No calculation result available.";
                persistentData.HasValidResults = false;
                persistentData.Logs = GetAllLogsExceptInfos();
                return persistentData;
            }

            persistentData.ErrorCode = ResultData.Value.error.status;

            // The ?? "" keeps ErrorMessage non-null when the native message is null.
            persistentData.ErrorMessage = ResultData.Value.error.GetMessage() ?? "";

            persistentData.TZone = ResultData.Value.time_zone;
            // The cast to int truncates the altitude, e.g. 431.8 becomes 431.
            persistentData.Alt = (int)ResultData.Value.altitude;
            persistentData.GStartYear = ResultData.Value.start_year_of_irradiance_period_of_nearest_station;
            persistentData.GEndYear = ResultData.Value.end_year_of_irradiance_period_of_nearest_station;
            persistentData.UncertaintyOfInterpolation = ResultData.Value.uncertainty_of_irradiance_estimation;
            persistentData.UncertaintyOfTemperatureInterpolation = ResultData.Value.uncertainty_of_temperature_estimation;
            persistentData.YearToYearVariability = ResultData.Value.irradiance_year_to_year_variability;
            persistentData.ShareOfSatelliteData = ResultData.Value.irradiance_station_data_weight;

            // Each getter returns null and logs a warning when StatusOk is false, so on a failed
            // run all four series are null.
            persistentData.G = GetGHI();
            persistentData.T = GetTemperature();
            persistentData.H = GetRelativeHumidity();
            persistentData.F = GetWindSpeed();

            // P10 and P90 are only computed when GHI exists; otherwise they keep their default
            // values.
            if (persistentData.G != null)
            {
                var gSum = persistentData.G.Sum();
                // Summing minute values gives 60 times the hourly total. For example, sixty
                // minutes at 500 sum to 30000, and dividing by 60 gives 500, the same as one
                // hourly value of 500.
                if (resultFrequency == MnFrequency.MINUTE)
                    gSum /= 60;
                persistentData.P10 = CalculatePValueRelativeToP50(ResultData.Value.irradiance_yearly_poe10, gSum);
                persistentData.P90 = CalculatePValueRelativeToP50(ResultData.Value.irradiance_yearly_poe90, gSum);
            }

            // The flag comes from Validate and is false for every status other than OK.
            persistentData.HasValidResults = StatusOk.Value;

            // The logs are collected last, so the getters' warnings about a missing result are
            // included.
            persistentData.Logs = GetAllLogsExceptInfos();

            return persistentData;
        }

        /// <summary>
        /// Converts a yearly exceedance value, given as an hourly mean, into a percentage of the
        /// P50 annual GHI sum. The value is first scaled to a year by multiplying by HoursInYear.
        /// For example, if pValueHourlyMean × HoursInYear is 90% of ghiAnnualSumP50, the result is
        /// 90.
        /// </summary>
        private double CalculatePValueRelativeToP50(double pValueHourlyMean, double ghiAnnualSumP50)
        {
            return ((pValueHourlyMean * WbvConstants.HoursInYear) * 100) / ghiAnnualSumP50;
        }

        private void LogMessage(LogLevel level, string message)
        {
            Log.Add(new LogEntry(level, message));
        }

        /// <summary>
        /// fancy method for debugging
        /// </summary>
        public void WriteLogsToConsole(bool skipInfoLogs = false)
        {
            // Prints only the entries GetAllLogsExceptInfos returns, i.e. warnings and errors.
            foreach (var logstring in GetAllLogsExceptInfos())
            {
                Console.WriteLine(logstring.ToString());
            }
        }

        public string[] GetAllLogsExceptInfos()
        {
            // Info entries are filtered out, and each remaining entry is formatted with
            // LogEntry.ToString.
            return Log.Where(l => l.Level != LogLevel.Info).Select(l => l.ToString()).ToArray();
        }

        /// <summary>
        /// Frees the native result block and clears ResultData, so later Get… calls and exports see
        /// no result rather than reading freed memory.
        /// </summary>
        private void SetResultFree()
        {
            if (ResultPtr.HasValue)
            {
                mn_result_free(ResultPtr.Value);
                LogMessage(LogLevel.Info, $"Result resources were released. ({ResultPtr.Value})");
                ResultData = null;
            }
            else
            {
                LogMessage(LogLevel.Warning, "Result resources could not be released : ResultPtr has no valid value");
            }
        }

        /// <summary>
        /// Frees the native input block. InputPtr keeps its value afterwards, and the disposed flag
        /// is what stops a second free.
        /// </summary>
        private void SetInputFree()
        {
            if (InputPtr.HasValue)
            {
                mn_input_free(InputPtr.Value);
                LogMessage(LogLevel.Info, $"Input resources have been released. ({InputPtr.Value})");
            }
            else
            {
                LogMessage(LogLevel.Warning, "Input resources could not be released : InputPtr has no valid value");
            }
        }

        /// <summary>
        /// Frees unmanaged memory. Call when done.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// The result is freed before the input. The disposed flag makes repeated calls, and the
        /// finalizer after an explicit Dispose, do nothing to native memory.
        /// </summary>
        protected virtual void Dispose(bool triggeredByUser)
        {
            if (!disposed)
            {
                SetResultFree();
                SetInputFree();
                disposed = true;
            }

            if (triggeredByUser)
            {
                // Only an explicit Dispose suppresses the finalizer, because the native blocks
                // have then already been released.
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Ensures memory is freed if Dispose is not called explicitly.
        /// </summary>
        ~MeteonormResultBuffer()
        {
            // Runs only if Dispose was not called, and frees the native blocks through the same
            // guarded path.
            Dispose(triggeredByUser: false);
        }
    }

    /// <summary>
    /// Process-wide entry point to the native library. It loads the DLL, initialises it with a data
    /// directory, and creates, exports and disposes a result buffer for each request.
    /// </summary>
    public class MN9Wrapper : IMeteonormRepository
    {
        /// <summary>
        /// The lock object for creating the singleton.
        /// </summary>
        private static readonly object _lock = new object();
        private static MN9Wrapper _singletonInstance;

        public static MN9Wrapper SingletonInstance
        {
            get
            {
                // Double-checked creation: the outer test avoids taking the lock once the instance
                // exists, and the inner test stops two threads that both passed the outer test
                // from creating two instances.
                if (_singletonInstance == null)
                {
                    lock (_lock)
                    {
                        if (_singletonInstance == null)
                        {
                            _singletonInstance = new MN9Wrapper();
                        }
                    }
                }
                return _singletonInstance;
            }
        }

        private readonly ILog Log = LogManager.GetLogger(typeof(MN9Wrapper));
        /// <summary>
        /// The default data directory, used when CheckInit initialises on demand. A successful
        /// AssignMeteonorm9DataDir replaces it, and mn_init always reads this field.
        /// </summary>
        private string dataPath = @"./Models/Meteonorm9/data";
        /// <summary>
        /// FixGStart and FixGEnd are always written to a location's GStart and GEnd. They also
        /// replace the nearest-station years when the native result gives 0 or less, e.g. a
        /// GStartYear of 0 becomes 2001.
        /// </summary>
        public int FixGStart = 2001;
        public int FixGEnd = 2020;
        /// <summary>
        /// When true, HandleError throws after logging. When false, failures only reach the log,
        /// and callers get false, null or -999 instead.
        /// </summary>
        public bool ThrowOnError = true;
        private bool IsInitialized = false;

        NativeLibraryLoader libraryLoader = new NativeLibraryLoader();

        /// <summary>
        /// Private, so the only instance is the one created by SingletonInstance.
        /// </summary>
        private MN9Wrapper()
        {
        }

        ~MN9Wrapper()
        {
            // The native library is deinitialised from the finalizer only if Init succeeded.
            // DeInit clears IsInitialized, so the finalizer does not call mn_deinit a second time.
            if (IsInitialized)
            {
                mn_deinit();
            }
        }

        /// <summary>
        /// Meteonorm9 version
        /// </summary>
        private MN9Version Version { get; set; }

        /// <summary>
        /// Version is only set by GetVersion after a successful Init, so these strings depend on
        /// initialisation having succeeded.
        /// </summary>
        public string DSource
        {
            get => Version.GetVersionString();
        }

        public string DSourceInterpolated
        {
            get => Version.GetInterpolatedVersionString();
        }

        public string FullVersion
        {
            get => Version.GetFullVersionString();
        }

        public string VersionNumber
        {
            get => Version.GetVersionNumberString();
        }

        /// <summary>
        /// Checks that the path is not blank and that the file exists, throwing otherwise, then
        /// asks the loader for a library handle. A zero handle means failure. Init only uses the
        /// result for diagnostics.
        /// </summary>
        private bool LoadMeteonormDLL(string pathToDll)
        {
            if (string.IsNullOrWhiteSpace(pathToDll))
                throw new ArgumentNullException(nameof(pathToDll), "Pfad zur MN9DLL darf nicht leer sein.");

            var fullPath = System.IO.Path.GetFullPath(pathToDll);

            if (!File.Exists(fullPath))
                throw new FileNotFoundException("Ungültiger Pfad zur MN9DLL.", fullPath);

            // Lade oder hole lib-Pointer:
            var libPtr = libraryLoader.LoadOnce(pathToDll, out bool freshlyLoaded);

            if (libPtr == IntPtr.Zero)
            {
                // fehlgeschlagen
                return false;
            }

            return true;
        }

        public string GetPathToMeteonormDLL()
        {
            // The file is searched for in directories whose path contains the folder matching the
            // process bitness, so a 64-bit process picks the win-x64 copy.
            string[] MN9DLLPathRegions = System.Environment.Is64BitProcess ? new[] { "win-x64" } : new[] { "win-x86" };
            string pathToMeteonorm9DLL = FileHelper.FindFileInProgramDirs("meteonorm.dll", pathMustContain: MN9DLLPathRegions);

            // A failed search raises ArgumentNullException here, so Init stops before any loading
            // happens.
            if (string.IsNullOrWhiteSpace(pathToMeteonorm9DLL))
                throw new ArgumentNullException(nameof(pathToMeteonorm9DLL), "Pfad zur MN9DLL darf nicht leer sein.");

            var fullPath = System.IO.Path.GetFullPath(pathToMeteonorm9DLL);

            if (!File.Exists(fullPath))
                throw new FileNotFoundException("Ungültiger Pfad zur MN9DLL.", fullPath);

            return pathToMeteonorm9DLL;
        }

        /// <summary>
        /// Returns true at once if the directory is already the current one and exists. Otherwise
        /// it adopts the path only if the directory exists; a missing or empty path goes through
        /// HandleError and returns false.
        /// </summary>
        private bool AssignMeteonorm9DataDir(string path)
        {
            if (dataPath == path && Directory.Exists(path))
                return true;

            // This checks the new path. An empty path argument is reported as an error.
            if (!string.IsNullOrEmpty(path))
            {
                if (Directory.Exists(path))
                {
                    dataPath = path;
                    return true;
                }
                else
                {
                    HandleError("Error initializing Meteonorm : Could not assign MN9 data directory : " + System.IO.Path.GetFullPath(path) + " does not exist");
                }
            }
            else
            {
                HandleError("Error initializing Meteonorm : Could not assign MN9 data directory: Empty path passed");
            }

            return false;
        }

        /// <summary>
        /// Nach Init muss die Version vorliegen.
        /// </summary>
        private void GetVersion()
        {
            // The major and minor numbers are fixed at 9 and 0. Only the commit and the build date
            // come from the native version record.
            if (IsInitialized)
            {
                MnVersion version = mn_get_version();
                Version = new MN9Version(MajorVersion: string.Format("{0}", 9),
                                MinorVersion: string.Format("{0}", 0),
                                commit: version.GetCommit(),
                                builtTime: version.GetBuildDate());
            }
        }

        /// <summary>
        /// Lazily initialises with the current dataPath. With ThrowOnError set, a failed Init
        /// throws here instead of returning false.
        /// </summary>
        private bool CheckInit()
        {
            if (!IsInitialized)
                Init(dataPath);

            return IsInitialized;
        }

        /// <summary>
        /// Errors are logged through log4net before any throw, so they are recorded even when the
        /// exception is caught elsewhere.
        /// </summary>
        private void HandleError(string errormessage)
        {
            Log.Error(errormessage);

            if (ThrowOnError)
                throw new Exception(errormessage);
        }

        /// <summary>
        /// Initialisierungsfunktion.
        /// </summary>
        /// <param name="datapath">Pfad zu Meteonorm 9-Datenverzeichnis</param>
        public bool Init(string datapath)
        {
            // A missing DLL file throws before the data directory is checked.
            string pathToDll = GetPathToMeteonormDLL();
            var loadDLLableState = LoadMeteonormDLL(pathToDll);
            bool assignMeteonormDataPath = AssignMeteonorm9DataDir(datapath);

            // A rejected data directory returns false without calling mn_init, and IsInitialized
            // keeps its previous value.
            if (!assignMeteonormDataPath)
            {
                return false;
            }
            else
            {
                // IsInitialized is cleared before the native call, so it is only true again if
                // this call succeeds.
                IsInitialized = false;
                // mn_init receives Key and the dataPath field, which AssignMeteonorm9DataDir has
                // just set to datapath.
                MnError mnError = mn_init(Key, dataPath);
                string errMsg = mnError.GetMessage();                

                // Handle re-initialization after a previous init with a different data path
                if (errMsg == "already initialized with different data path")
                {
                    mn_deinit();
                    mnError = mn_init(Key, dataPath);
                    errMsg = mnError.GetMessage(); 
                }

                if (mnError.status != MnStatus.OK)
                {
                    // OnFail runs diagnostics and then HandleError, which throws when ThrowOnError
                    // is set. In that case the return false is not reached.
                    OnFail(loadDLLableState, pathToDll, datapath, errMsg);
                    return false;
                }
                else
                {
                    IsInitialized = true;
                    GetVersion();
                    return true;
                }
            }
        }

        /// <summary>
        /// Deinitialisierungsfunktion.
        /// </summary>
        public void DeInit()
        {
            // Guarded by IsInitialized, so a second DeInit, or the finalizer after a DeInit, does
            // not call mn_deinit again.
            if (IsInitialized)
            {
                mn_deinit();
                IsInitialized = false;
            }
        }

        /// <summary>
        /// Diagnostics for a failed mn_init. It hashes the DLL, checks its access rights when
        /// loading failed, looks for duplicate copies of the DLL, and for each data file logs hash,
        /// access and NetCDF health problems before raising one combined error.
        /// </summary>
        private void OnFail(bool dllLoaded, string dllPath, string datapath, string meteonormErrorMessage)
        {
            NetCDFAnalyzer analyzer = new NetCDFAnalyzer();

            analyzer.GetHashOfFileAndWriteToConsole(dllPath, true);

            if (!dllLoaded)
            {
                string isAccessible = analyzer.CheckAccessRightsForFile(dllPath);

                if (!string.IsNullOrEmpty(isAccessible))
                {
                    Log.Error(isAccessible);
                }
            }

            string isunique = analyzer.CheckDuplicateNativeDll("meteonorm.dll", out List<string> locations);
            if (!string.IsNullOrEmpty(isunique))
            {
                // A non-empty duplicate report is wrapped in parentheses so it sits next to the
                // load flag in the final message.
                isunique = "(" + isunique + ")";
            }

            // OnFail is only reached after AssignMeteonorm9DataDir succeeded, so datapath is an
            // existing directory here.
            foreach (string file in Directory.GetFiles(datapath))
            {
                analyzer.GetHashOfFileAndWriteToConsole(file, true);

                string isAccessible = analyzer.CheckAccessRightsForFile(file);

                if (!string.IsNullOrEmpty(isAccessible))
                {
                    Log.Error(isAccessible);
                }

                var fileisBad = analyzer.CheckForNetCdfFileHealth(file);

                if (!string.IsNullOrEmpty(fileisBad))
                    Log.Error(fileisBad);
            }

            // The combined message holds the native error, the DLL path, the load state, the
            // duplicate report, the data directory and the process bitness.
            HandleError(
                    $"Error initializing Meteonorm. [Errormessage : {meteonormErrorMessage}] [DLL Path : {dllPath}] [DLL Loaded : {dllLoaded} {isunique}] [Datadirectory : {datapath}] [System-64x : {System.Environment.Is64BitProcess}]"
                    );
        }

        /// <summary>
        /// Creates a MeteonormResultBuffer with Lat and Lon and calculates a hourly-MeteonormPersistantData
        /// </summary>
        public MeteonormPersistentData GetHourlyClimateData(ref Location location, bool WriteValuesInLocationObject = true)
        {
            // When initialisation fails without throwing, the method returns null and no buffer is
            // created.
            if (CheckInit())
            {
                MnFrequency frequency = MnFrequency.HOURLY;
                var mn9Results = new MeteonormResultBuffer(location.Lat, location.Lon, frequency, MnSituation.MN_SITUATION_OPEN);

                // The export happens before Dispose, because it reads native memory that Dispose
                // frees. The returned arrays are managed copies.
                var data = mn9Results.CreateNewPersistendDataObject();

                mn9Results.Dispose();

                // The location is only updated when the result is valid; otherwise the caller only
                // gets the error details in data.
                if (WriteValuesInLocationObject && data.HasValidResults)
                {
                    CopyMeteonormPersistentDataToLocation(data, location);
                }

                return data;
            }

            return null;
        }

        /// <summary>
        /// Returns the native time-zone offset, or -999 when initialisation fails or the native
        /// call reports an error.
        /// </summary>
        public double GetTimeZone(double lat, double lon)
        {
            if (CheckInit())
            {
                var result = mn_get_time_zone(lat, lon);

                if (result.error.status != MnStatus.OK)
                {
                    return -999;
                }
                return result.offset;
            }
            else
                return -999;
        }

        private void CopyMeteonormPersistentDataToLocation(MeteonormPersistentData persistenDataObject, Location location)
        {
            // Copies the export's scalar values onto the location. The GHI, temperature, humidity
            // and wind series are not copied.
            location.TZone = persistenDataObject.TZone;
            location.Alt = persistenDataObject.Alt;
            // A location already tagged with DSource keeps that tag; any other value is replaced
            // by DSourceInterpolated.
            location.DSource = location.DSource != DSource ? DSourceInterpolated : DSource; ;
            location.Gm = persistenDataObject.GTotal;
            location.Tm = persistenDataObject.TMean;

            location.GStart = FixGStart;
            location.GEnd = FixGEnd;

            // Nearest-station years of 0 or less fall back to the fixed period.
            location.GNearestStationStart = persistenDataObject.GStartYear > 0 ? persistenDataObject.GStartYear : FixGStart;
            location.GNearestStationEnd = persistenDataObject.GEndYear > 0 ? persistenDataObject.GEndYear : FixGEnd;

            location.P10 = persistenDataObject.P10;
            location.P90 = persistenDataObject.P90;

            location.ShareOfSatelliteData = persistenDataObject.ShareOfSatelliteData;
            location.UncertaintyOfInterpolation = persistenDataObject.UncertaintyOfInterpolation;
            location.YearToYearVariability = persistenDataObject.YearToYearVariability;
        }

        /// <summary>
        /// Creates a MeteonormResultBuffer with Lat and Lon and calculates a minutewise-MeteonormPersistantData
        /// </summary>
        public MeteonormPersistentData GetMinutewiseClimateData(ref Location location, bool WriteValuesInLocationObject = true)
        {
            // Same flow as the hourly method. The minute frequency also makes the export divide
            // the GHI sum by 60 before the P10/P90 percentages are worked out.
            if (CheckInit())
            {
                MnFrequency frequency = MnFrequency.MINUTE;
                MeteonormResultBuffer mn9Results = new MeteonormResultBuffer(location.Lat, location.Lon, frequency, MnSituation.MN_SITUATION_OPEN);

                var data = mn9Results.CreateNewPersistendDataObject();

                mn9Results.Dispose();

                if (WriteValuesInLocationObject && data.HasValidResults)
                {
                    CopyMeteonormPersistentDataToLocation(data, location);
                }

                return data;
            }
            return null;
        }

        /// <summary>
        /// Same flow as the hourly method, but the buffer is calibrated with loc's monthly GHI
        /// values, and results are written to loc.location.
        /// </summary>
        public MeteonormPersistentData GetHourlyClimateDataForMeasuredData(ref LocationWithMonthlyValues loc, bool WriteValuesInLocationObject = true)
        {
            if (CheckInit())
            {
                MnFrequency frequency = MnFrequency.HOURLY;
                // If the monthly values are rejected, the export reports COMPUTATION_FAILED and
                // HasValidResults is false, so loc is left unchanged.
                MeteonormResultBuffer mn9Results = new MeteonormResultBuffer(loc, frequency, MnSituation.MN_SITUATION_OPEN);

                var data = mn9Results.CreateNewPersistendDataObject();

                mn9Results.Dispose();

                if (WriteValuesInLocationObject && data.HasValidResults)
                {
                    CopyMeteonormPersistentDataToLocation(data, loc.location);
                }

                return data;
            }
            return null;
        }

    }
}

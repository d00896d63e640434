/*
 * Declares the managed bindings to the native meteonorm.dll library: Cdecl P/Invoke entry points,
 * enums whose explicit values must equal the native integer codes, and sequential structs laid out
 * to mirror the native memory layout. An input is built around an opaque IntPtr handle returned by
 * mn_input_new, and that handle is passed to every mn_input_set_* call and to mn_compute.
 * mn_input_free and mn_result_free take the same kind of handle back. Setters report an MnStatus
 * directly. Lookups such as time zone, altitude, station and horizon return a by-value struct that
 * starts with an MnError. The class also holds the licence key and the expected SHA-256 hashes of
 * the library and its data files.
 */
using System.Runtime.InteropServices;
using System;
using MN9.SelraTor;

namespace MN9.SelraTor
{
    /// <summary>
    /// Static holder for native declarations and shared constants; it has no instance state, and
    /// every extern resolves against the single library name below.
    /// </summary>
    public class OriginalMethodsAndClasses
    {
        /// <summary>
        /// The unique name of the DLL file containing the Meteonorm 9 functionality. 
        /// </summary>
        public const string Meteonnorm9DLLName = "meteonorm.dll";
        /// <summary>
        /// Returns the struct by value. That only works because MnVersion uses fixed byte buffers
        /// and is therefore blittable; managed arrays in its place would break the return
        /// marshalling.
        /// </summary>
        [DllImport(OriginalMethodsAndClasses.Meteonnorm9DLLName, EntryPoint = "mn_get_version", CallingConvention = CallingConvention.Cdecl)]
        public static extern MnVersion mn_get_version();

        /// <summary>
        /// The two 100-byte buffers are laid out inline, one after the other, so the managed size
        /// of this struct must match the native one exactly.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct MnVersion
        {
            /// <summary>
            /// A raw byte buffer rather than a string: reading it requires unsafe code and choosing
            /// an encoding and a length in the caller.
            /// </summary>
            public unsafe fixed byte commit[100];
            public unsafe fixed byte build_date[100];
        }

        /// <summary>
        /// The returned IntPtr is an opaque native handle. The managed side never dereferences it
        /// and only hands it back to the other mn_input_* functions.
        /// </summary>
        [DllImport(OriginalMethodsAndClasses.Meteonnorm9DLLName, EntryPoint = "mn_input_new", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr mn_input_new();

        [DllImport(OriginalMethodsAndClasses.Meteonnorm9DLLName, EntryPoint = "mn_input_free", CallingConvention = CallingConvention.Cdecl)]
        public static extern void mn_input_free(IntPtr input);

        /// <summary>
        /// Each setter takes the handle first and returns a status code. Range problems come back
        /// as values such as LATITUDE_OUT_OF_RANGE rather than as exceptions, so callers must
        /// inspect the result.
        /// </summary>
        [DllImport(OriginalMethodsAndClasses.Meteonnorm9DLLName, EntryPoint = "mn_input_set_latitude", CallingConvention = CallingConvention.Cdecl)]
        public static extern MnStatus mn_input_set_latitude(IntPtr input, double latitude);

        [DllImport(OriginalMethodsAndClasses.Meteonnorm9DLLName, EntryPoint = "mn_input_set_longitude", CallingConvention = CallingConvention.Cdecl)]
        public static extern MnStatus mn_input_set_longitude(IntPtr input, double longitude);

        [DllImport(OriginalMethodsAndClasses.Meteonnorm9DLLName, EntryPoint = "mn_input_set_altitude", CallingConvention = CallingConvention.Cdecl)]
        public static extern MnStatus mn_input_set_altitude(IntPtr input, double altitude);

        /// <summary>
        /// The enum's default int backing is passed straight to native code, so these numeric
        /// values, not the names, are what crosses the boundary.
        /// </summary>
        public enum MnFrequency
        {
            HOURLY = 0x00,
            MINUTE = 0x01,
        };

        [DllImport(OriginalMethodsAndClasses.Meteonnorm9DLLName, EntryPoint = "mn_input_set_frequency", CallingConvention = CallingConvention.Cdecl)]
        public static extern MnStatus mn_input_set_frequency(IntPtr input, MnFrequency frequency);

        /// <summary>
        /// Returns a pointer rather than an MnResult by value. MnResult contains a ByValArray,
        /// which makes it non-blittable and unusable as a direct P/Invoke return type.
        /// </summary>
        [DllImport(OriginalMethodsAndClasses.Meteonnorm9DLLName, EntryPoint = "mn_compute", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr mn_compute(IntPtr input);

        [DllImport(OriginalMethodsAndClasses.Meteonnorm9DLLName, EntryPoint = "mn_result_free", CallingConvention = CallingConvention.Cdecl)]
        public static extern void mn_result_free(IntPtr result);

        [DllImport(OriginalMethodsAndClasses.Meteonnorm9DLLName, EntryPoint = "mn_input_set_surface_azimuth", CallingConvention = CallingConvention.Cdecl)]
        public static extern MnStatus mn_input_set_surface_azimuth(IntPtr input, double azimuth);

        [DllImport(OriginalMethodsAndClasses.Meteonnorm9DLLName, EntryPoint = "mn_input_set_surface_tilt", CallingConvention = CallingConvention.Cdecl)]
        public static extern MnStatus mn_input_set_surface_tilt(IntPtr input, double tilt);

        /// <summary>
        /// The seed is a 32-bit int. SEED_OUT_OF_RANGE in MnStatus shows that the native side can
        /// still reject some values.
        /// </summary>
        [DllImport(OriginalMethodsAndClasses.Meteonnorm9DLLName, EntryPoint = "mn_input_set_random_seed", CallingConvention = CallingConvention.Cdecl)]
        public static extern MnStatus mn_input_set_random_seed(IntPtr input, int randomSeed);

        /// <summary>
        /// Fourteen codes, 0x00 through 0x0D. Adding or reordering members here without matching
        /// native changes would silently pass the wrong situation.
        /// </summary>
        public enum MnSituation
        {
            MN_SITUATION_OPEN = 0x00,
            MN_SITUATION_DEPRESSION = 0x01,
            MN_SITUATION_COLD_AIR_LAKE = 0x02,
            MN_SITUATION_SEA_LAKE = 0x03,
            MN_SITUATION_CITY = 0x04,
            MN_SITUATION_SLOPE_SOUTH = 0x05,
            MN_SITUATION_SLOPE_WEST_EAST = 0x06,
            MN_SITUATION_VALLEY = 0x07,
            MN_SITUATION_VALLEY_FOEHN = 0x08,
            MN_SITUATION_VALLEY_CENTRAL_ALPS = 0x09,
            MN_SITUATION_VALLEY_ALPINE_FOOTHILLS = 0x0A,
            MN_SITUATION_VALLEY_SLOPE_SOUTH = 0x0B,
            MN_SITUATION_VALLEY_SLOPE_WEST_EAST = 0x0C,
            MN_SITUATION_SUMMIT = 0x0D
        };

        [DllImport(OriginalMethodsAndClasses.Meteonnorm9DLLName, EntryPoint = "mn_input_set_situation", CallingConvention = CallingConvention.Cdecl)]
        public static extern MnStatus mn_input_set_situation(IntPtr input, MnSituation situation);

        /// <summary>
        /// The horizon is passed as an untyped native pointer, so the caller is responsible for
        /// what it points to and for keeping that memory alive during the call.
        /// </summary>
        [DllImport(OriginalMethodsAndClasses.Meteonnorm9DLLName, EntryPoint = "mn_input_set_horizon", CallingConvention = CallingConvention.Cdecl)]
        public static extern MnStatus mn_input_set_horizon(IntPtr input, IntPtr horizonValues);

        [DllImport(OriginalMethodsAndClasses.Meteonnorm9DLLName, EntryPoint = "mn_input_set_horizon_flat", CallingConvention = CallingConvention.Cdecl)]
        public static extern MnStatus mn_input_set_horizon_flat(IntPtr input);

        public enum MnScenario
        {
            NONE = 0x00,
            SSP1_26 = 0x01,
            SSP2_45 = 0x02,
            SSP3_70 = 0x03
        };

        /// <summary>
        /// Passed by value to mn_input_set_ipcc_scenario, so the field order (int year, then the
        /// int-sized scenario) must match the native struct.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct MnIpcc
        {
            public int year;
            public MnScenario scenario;
        }

        [DllImport(OriginalMethodsAndClasses.Meteonnorm9DLLName, EntryPoint = "mn_input_set_ipcc_scenario", CallingConvention = CallingConvention.Cdecl)]
        public static extern MnStatus mn_input_set_ipcc_scenario(IntPtr input, MnIpcc scenario);

        [DllImport(OriginalMethodsAndClasses.Meteonnorm9DLLName, EntryPoint = "mn_input_set_imported_monthly_global_horizontal_irradiance", CallingConvention = CallingConvention.Cdecl)]
        public static extern MnStatus mn_input_set_imported_monthly_global_horizontal_irradiance(IntPtr input, IntPtr values);

        [DllImport(OriginalMethodsAndClasses.Meteonnorm9DLLName, EntryPoint = "mn_input_set_imported_monthly_temperature", CallingConvention = CallingConvention.Cdecl)]
        public static extern MnStatus mn_input_set_imported_monthly_temperature(IntPtr input, IntPtr values);

        [DllImport(OriginalMethodsAndClasses.Meteonnorm9DLLName, EntryPoint = "mn_input_set_imported_monthly_wind_speed", CallingConvention = CallingConvention.Cdecl)]
        public static extern MnStatus mn_input_set_imported_monthly_wind_speed(IntPtr input, IntPtr values);


        /// <summary>
        /// Mirrors a length-plus-pointer pair. The struct does not own the memory behind values.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct MnValues
        {
            /// <summary>
            /// UIntPtr has the width of size_t on both 32-bit and 64-bit processes, which keeps the
            /// layout correct for either build of the library.
            /// </summary>
            public UIntPtr n;
            public IntPtr values;
        }

        /// <summary>
        /// The float[] is marshalled as a pointer to its first element, and size is passed
        /// separately. For a three-element array the caller passes (UIntPtr)3; a larger size would
        /// let native code read past the array.
        /// </summary>
        [DllImport(OriginalMethodsAndClasses.Meteonnorm9DLLName, EntryPoint = "mn_values_new", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr mn_values_new(float[] values, UIntPtr size);

        [DllImport(OriginalMethodsAndClasses.Meteonnorm9DLLName, EntryPoint = "mn_deinit", CallingConvention = CallingConvention.Cdecl)]
        public static extern void mn_deinit();

        /// <summary>
        /// CharSet.Ansi converts both strings to ANSI byte strings for the call. Characters outside
        /// the ANSI code page can be lost in the key or the data path.
        /// </summary>
        [DllImport(OriginalMethodsAndClasses.Meteonnorm9DLLName, EntryPoint = "mn_init", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern MnError mn_init(string key, string dataPath);

        /// <summary>
        /// The error comes first in this and the other lookup results, so a single by-value return
        /// carries both the status and the payload.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct MnWmoStation
        {
            public MnError error;
            public double latitude;
            public double longitude;
            /// <summary>
            /// Fixed inline buffer, which keeps the whole struct blittable so it can be returned by
            /// value from mn_get_wmo_station.
            /// </summary>
            public unsafe fixed byte name[100];
        }

        /// <summary>
        /// The station id is a 64-bit long, matching a 64-bit native integer parameter.
        /// </summary>
        [DllImport(OriginalMethodsAndClasses.Meteonnorm9DLLName, EntryPoint = "mn_get_wmo_station", CallingConvention = CallingConvention.Cdecl)]
        public static extern MnWmoStation mn_get_wmo_station(long stationId);

        [StructLayout(LayoutKind.Sequential)]
        public struct MnTimeZone
        {
            public MnError error;
            public double offset;
        }

        [DllImport(OriginalMethodsAndClasses.Meteonnorm9DLLName, EntryPoint = "mn_get_time_zone", CallingConvention = CallingConvention.Cdecl)]
        public static extern MnTimeZone mn_get_time_zone(double lat, double lon);

        [StructLayout(LayoutKind.Sequential)]
        public struct MnAltitude
        {
            public MnError error;
            public double elevation;
        }

        [DllImport(OriginalMethodsAndClasses.Meteonnorm9DLLName, EntryPoint = "mn_get_altitude", CallingConvention = CallingConvention.Cdecl)]
        public static extern MnAltitude mn_get_altitude(double lat, double lon);

        /// <summary>
        /// Public, managed-friendly form of the horizon result. Its double[] is convenient for
        /// callers but makes the struct non-blittable, so it is filled from MnHorizonNative rather
        /// than returned by the native call.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct MnHorizon
        {
            public MnError error;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 360)]
            public double[] horizon;
        }

        /// <summary>
        /// Private blittable twin of MnHorizon. The fixed 360-double buffer lets the native
        /// function return it by value.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct MnHorizonNative
        {
            public MnError error;
            public unsafe fixed double horizon[360];
        }

        /// <summary>
        /// Bound to the same native entry point mn_get_horizon, but kept private under another
        /// managed name so the public wrapper below can own the conversion.
        /// </summary>
        [DllImport(OriginalMethodsAndClasses.Meteonnorm9DLLName, EntryPoint = "mn_get_horizon", CallingConvention = CallingConvention.Cdecl)]
        private static extern MnHorizonNative mn_get_horizon_native(double lat, double lon);

        /// <summary>
        /// Calls the native lookup, then copies its inline buffer into a fresh managed array so
        /// callers never need unsafe code.
        /// </summary>
        public static MnHorizon mn_get_horizon(double lat, double lon)
        {
            MnHorizonNative native = mn_get_horizon_native(lat, lon);
            // The error struct is copied as is, including its 2000-byte message buffer, and the
            // 360-element array matches the native fixed buffer length.
            MnHorizon result = new MnHorizon { error = native.error, horizon = new double[360] };
            // Indexing a fixed buffer field requires an unsafe context, even on a local copy.
            unsafe
            {
                // Copies element by element. If the native buffer size ever changes, both this
                // bound and the array length above must change with it.
                for (int i = 0; i < 360; i++)
                    result.horizon[i] = native.horizon[i];
            }
            return result;
        }

        /// <summary>
        /// Intended to be read from the pointer returned by mn_compute. Every field, including the
        /// inline 360-double horizon, must keep exactly the native order and size or all later
        /// fields shift.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct MnResult
        {
            public MnError error;
            public double time_zone;
            public double altitude;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 360)]
            public double[] horizon;
            public MnFrequency frequency;
            /// <summary>
            /// Each series is a bare native pointer, so copying this struct copies only addresses,
            /// not the data. No length is stored beside these pointers.
            /// </summary>
            public IntPtr global_horizontal_irradiance;
            public IntPtr global_horizontal_irradiance_with_shading;
            public IntPtr diffuse_horizontal_irradiance;
            public IntPtr diffuse_horizontal_irradiance_with_shading;
            public IntPtr direct_horizontal_irradiance;
            public IntPtr direct_horizontal_irradiance_with_shading;
            public IntPtr direct_normal_irradiance;
            public IntPtr direct_normal_irradiance_with_shading;
            public IntPtr global_tilted_irradiance;
            public IntPtr global_tilted_irradiance_with_shading;
            public IntPtr direct_tilted_irradiance;
            public IntPtr direct_tilted_irradiance_with_shading;
            public IntPtr diffuse_tilted_irradiance;
            public IntPtr diffuse_tilted_irradiance_with_shading;
            public IntPtr pv_production;
            public IntPtr pv_production_with_shading;
            public IntPtr global_extraterrestrial_irradiance;
            public IntPtr global_clear_sky_irradiance;
            public IntPtr downwelling_longwave_irradiance;
            public IntPtr temperature;
            public IntPtr dew_point_temperature;
            public IntPtr wet_bulb_temperature;
            public IntPtr surface_temperature;
            public IntPtr relative_humidity;
            public IntPtr wind_speed;
            public IntPtr wind_direction;
            public IntPtr linke_turbidity_factor;
            public IntPtr precipitation;
            public IntPtr pressure;
            public IntPtr solar_azimuth;
            public IntPtr solar_elevation;
            public IntPtr albedo;
            public IntPtr cloud_cover;
            public IntPtr photo_active_irradiance;
            public IntPtr snow_depth;
            public IntPtr mixing_ratio;
            /// <summary>
            /// Scalar summary values follow the pointers. Their int and double sizes are part of
            /// the layout and must not be changed to other types.
            /// </summary>
            public int start_year_of_irradiance_period_of_nearest_station;
            public int end_year_of_irradiance_period_of_nearest_station;
            public double irradiance_station_data_weight;
            public double uncertainty_of_irradiance_estimation;
            public double uncertainty_of_temperature_estimation;
            public double irradiance_year_to_year_variability;
            public int irradiance_yearly_poe10;
            public int irradiance_yearly_poe90;
        }

        #region "MeteonormInputVariablesWithoutMonthlyValues"
        /// <summary>
        /// The official licence key (only valid on machines which are licensed for Meteonorm 9).
        /// </summary>
        public static string Key = "YOUR_METEONORM_KEY";

        #endregion

        #region "WarningsAndErrors"
        /// <summary>
        /// Shared status codes: OK (0) is the only success value, and the remaining values name the
        /// failing input or stage.
        /// </summary>
        public enum MnStatus
        {
            OK = 0x00,
            INTERNAL_ERROR = 0x01,
            NOT_INITIALIZED = 0x02,
            INITIALIZATION_FAILED = 0x03,
            COMPUTATION_FAILED = 0x04,
            INPUT_UNDEFINED = 0x05,
            INPUT_INVALID = 0x06,
            VALUES_UNDEFINED = 0x07,
            VALUES_INVALID = 0x08,
            LATITUDE_UNDEFINED = 0x09,
            LATITUDE_OUT_OF_RANGE = 0x0A,
            LONGITUDE_UNDEFINED = 0x0B,
            LONGITUDE_OUT_OF_RANGE = 0x0C,
            ALTITUDE_OUT_OF_RANGE = 0x0D,
            TIME_ZONE_INVALID = 0x0E,
            AZIMUTH_OUT_OF_RANGE = 0x0F,
            TILT_OUT_OF_RANGE = 0x10,
            SEED_OUT_OF_RANGE = 0x11,
            WMO_STATION_NOT_FOUND = 0x12,
            HORIZON_OUT_OF_RANGE = 0x13
        };

        /// <summary>
        /// Used inside every lookup result and returned directly by mn_init. The fixed message
        /// buffer keeps each containing struct blittable.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct MnError
        {
            public MnStatus status;
            /// <summary>
            /// 2000 inline bytes make this struct large, and every by-value result that embeds it
            /// is copied along with it.
            /// </summary>
            public unsafe fixed byte message[2000];
        }

        #endregion

        #region "DLLValidation"
        /// <summary>
        /// The file hash (SHA-256) of meteonorm.dll for the current process bitness.
        /// </summary>
        public static string expectedDLLHash =>
            System.Environment.Is64BitProcess ? expectedDLLHash_64bit : expectedDLLHash_32bit;

        /// <summary>
        /// Used by expectedDLLHash when Environment.Is64BitProcess is true; the 32-bit value below
        /// is used otherwise, since each bitness loads a different library file.
        /// </summary>
        private static string expectedDLLHash_64bit = "10a8a0c1eefb6d7bf61257ae58249dc80144b065b76a149db8bbded8da0f3f35";
        private static string expectedDLLHash_32bit = "57558f41aeb54a387667fda4b86c832390f0a69042b3f1cbaccc1df7a5490817";

        /// <summary>
        /// Expected Meteonorm data files with their SHA-256 hashes.
        /// </summary>
        public static System.ValueTuple<string, string>[] expectedDataFilesWithHash =
        {
            ("albedo_enc.nc",                     "5ab0b5af8835798492bb5ae45b633892997e61b43c0f102c415926613a4484ff"),
            ("atmosphere_enc.nc",                 "a022d48456c5982c0406bc8996544ce55835e953d50587e4cdc525bed23d1f8b"),
            ("future_enc.nc",                     "30b1209bd2963e700c054c117ea072d9fbedee1696a79dbee453189cf484d6b5"),
            ("global_irradiance_enc.nc",          "cc4b626d693dbee7bfca72f107f907344c74045c8573cec259443147af8dddf2"),
            ("global_irradiance_statistics_enc.nc","32718a032862cfad77b1c81a640137511981521d5b766c531b0bcb0200d11d7b"),
            ("irradiance_minute_enc.nc",          "37084493cae96b14bd7d065df2e5a16509ff172c62a88cd0f18c213e47010e52"),
            ("meteo_enc.nc",                      "01cd680049db8e76efa4987435338f5e60facdeb2832163d24a63bf0871db579"),
            ("station.db.enc",                    "29a2ce5460a2eb3fad4c8d3966d1c3ae55c663e21a3fc40dc5ddfc550759d304"),
            ("temperature_statistics_enc.nc",     "c02114277af396c7cd6f70ac4a6c8a774bbd65c9e429f3d1d06460968aeb224f"),
            ("time_zone_enc.nc",                  "f28ce771fed4079e7199e94968f2753c2d69aa3594614b4b9ac51877d8ecd156"),
            ("topography_enc.nc",                 "09b1f13f4b7327e847932912f845ac3d5e94ad0fc8447a2832c0ab235f58b1d2"),
            ("windrose_5deg_enc.nc",              "afab813d1778bc18d040658fddcfc49cf4cae15594778a40da77ddd4e31dbaaf"),
        };

        #endregion
    }
}

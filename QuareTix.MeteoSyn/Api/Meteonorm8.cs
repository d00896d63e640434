/*
 * Wraps the mnd_70 library's hourly weather calculation for one location at a time. The public
 * entry points prepare a location and, for measured input, a matrix of twelve monthly values.
 * Calculate then copies the location into float fields, resets the import matrix to -999 (missing)
 * unless a caller has just filled it, and calls the library. MeteonormHours takes the result's
 * rows and trailing summary cells, and figures from it are copied back onto the caller's Location.
 * The import matrix, its _importDataInitialized flag and the location fields are instance state
 * shared by these steps.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using mnd_70;
using mnd_70.Properties;
using log4net;

namespace QuareTix.MeteoSyn.Api {
    public class Meteonorm8 : IMeteonormRepository {
        /// <summary>
        /// Labels written to Location.DSource. MeteonormCaller picks the "(i)" variant when a
        /// location has no station id.
        /// </summary>
        public static string DSource => "Meteonorm 8.2";

        public static string DSourceInterpolated
            => "Meteonorm 8.2(i)";

        private const IrradiationUnit DefaultIrradiationUnit = IrradiationUnit.Wh_m2;
        private const TemperatureUnit DefaultTemperatureUnit = TemperatureUnit.Celsius;

        private readonly IrradiationConverter _irradiationConverter;
        private readonly string _mndPath;
        private readonly TemperatureConverter _temperatureConverter;
        /// <summary>
        /// Inputs for the next library call. SetLocationValues overwrites them on every Calculate.
        /// </summary>
        private float _alt;
        private mnd_class1.impdata _impdata;
        private bool _importDataInitialized;
        private float _lat;

        private float _lon;
        private float _timezone;
        private string _wmoId;
        private bool import;
        static readonly ILog Log = LogManager.GetLogger(typeof(Meteonorm8));
        /// <summary>
        /// Station ids handled like a missing id. GetHourlyClimateData passes a null id for them
        /// together with the caller's full location instead of a station-only copy.
        /// </summary>
        List<string> ErrorneousWmoIds = new List<string>{"62991", "31340", "33600", "36553", "39810", "37160", "39880"};

        /// <summary>
        /// Null converters are replaced by new ones. An empty path, or a folder without wvdata.rdm,
        /// throws FileNotFoundException before any field is set.
        /// </summary>
        public Meteonorm8(string mndPath, IrradiationConverter irradiationConverter, TemperatureConverter temperatureConverter) {
            if (irradiationConverter == null) irradiationConverter = new IrradiationConverter();

            if (temperatureConverter == null) temperatureConverter = new TemperatureConverter();

            // no mnd path defined
            if (string.IsNullOrEmpty(mndPath)) throw new FileNotFoundException("mndPath not set");

            // TrimEnd removes every trailing backslash before one is added back, so "C:\mn\\" and
            // "C:\mn" both become "C:\mn\".
            mndPath = mndPath.TrimEnd('\\') + "\\";
            if (!File.Exists(Path.Combine(mndPath, "wvdata.rdm"))) throw new FileNotFoundException(mndPath + "not correct");

            _mndPath = mndPath;
            _irradiationConverter = irradiationConverter;
            _temperatureConverter = temperatureConverter;
            _importDataInitialized = false;
        }

        public mnd_class1.f8765_4s Calculate(Location location) {
            import = true;
            if (_impdata.Equals(null)) {
                import = false;
                InitializeImportData();
            }

            // A year of 0 means unset. For example, GStart 0 and GEnd 2015 give the range 2001 to
            // 2015, and both zero give 2001 to 2020.
            var gs = (short) location.GStart;
            gs = gs == 0 ? (short) 2001 : gs;

            var ge = (short) location.GEnd;
            ge = ge == 0 ? (short) 2020 : ge;

            SetLocationValues(location);
            // import not initialized
            if (!_importDataInitialized) InitializeImportData();

            // Resetting the flag here means measured values prepared by
            // GetHourlyClimateDataForMeasuredData apply to this one call only; the next call wipes
            // them back to -999.
            _importDataInitialized = false;

            return mnd_module1.get_meteo_gardazo_h(_wmoId, "stat", _lat, _lon, _alt, _timezone, 0, gs, ge,
                _impdata, _mndPath, 1, Settings.Default.guid, Settings.Default.key);
        }

        /// <summary>
        /// Gets hourly values of the given location
        /// </summary>
        /// <param name="location">
        ///     The location class constaining at least Lat, Lon, and Alt. Other values are optional
        ///     and might lead to different values calculated. WmoId Number; Timezone [-12;12]; And GStart [1950-2020] if you want
        ///     to use specific timerange for calculations.
        /// </param>
        /// <returns>An array class of hourly values oc the wether</returns>
        public MeteonormHours GetHourlyClimateData(ref Location location) {
            //set wmoid to null if "extra" is passed (spectum of locata)
            // mndll will throw an error if not set to null here
            var oldWmoId = location.WmoId;
            // The caller's WmoId is changed on the object passed in and restored from oldWmoId
            // after the calculation.
            if ("extra".Equals(location.WmoId)) location.WmoId = null;
            Location newLocation;
            if (String.IsNullOrEmpty(location.WmoId) ||
                location.WmoId.Equals("extra") || ErrorneousWmoIds.Contains(location.WmoId)) {
                location.WmoId = null;
                newLocation = location;
            } else {
                // With a usable station id, only id, years, country and name are copied. Lat, Lon,
                // Alt and TZone keep whatever values a new Location starts with, so the library
                // gets those defaults instead of the caller's coordinates.
                newLocation = new Location {
                    WmoId = location.WmoId, GStart = location.GStart, GEnd = location.GEnd,
                    Country = location.Country,
                    Name = location.Name
                };
            }
            Log.Info($"wmo: {newLocation.WmoId} name: {newLocation.Name} lat:{newLocation.Lat} lon:{newLocation.Lon} alt:{newLocation.Alt} timezone:{newLocation.TZone}");

            var meteonormHours = new MeteonormHours();
            var f8765_4S = Calculate(newLocation);

            // Cell [0, 8761] of the result holds the library's error code, where 0 means success;
            // MeteonormHours.ErrorCode reads the same cell.
            var errorCode = f8765_4S.fd[0, 8761];
            ReportError(errorCode);
            if (errorCode != 0) {
                Console.WriteLine(
                    $"{DateTime.Now};0;Meteonorm error at location ;Lat:;{newLocation.Lat};Lon:;{newLocation.Lon};Name:;{newLocation.Name};ID:;{newLocation.ID};Hours gave {errorCode} back.;'GetHourlyClimateData' ");
            }

            // The result must be copied into meteonormHours before its P10, P90 and summary
            // properties are read below.
            var mn7ErrorMessage = meteonormHours.SetMn7Hours(f8765_4S);

            // Restores the id so that "extra" or a listed id is not lost on the caller's location.
            location.WmoId = oldWmoId;
            location.P10 = meteonormHours.P10;
            location.P90 = meteonormHours.P90;
            // default timezone recommended by meteonorm users' guide
            if (location.TZone < -12) location.TZone = f8765_4S.fd[1, 8762];

            // common part of import or interpolated value sets
            if (_impdata.fd[0, 0] != -999 & newLocation.GStart > 0) {
                return meteonormHours;
            }
            // uses meteostation values: a calculation took place
            location.GStart = meteonormHours.GStartYear;
            location.GEnd = meteonormHours.GEndYear;
            location.TStart = meteonormHours.TemperatureStart;
            location.TEnd = meteonormHours.TemperatureEnd;

            // Keeps the interpolated label only when the current label already marks
            // interpolation; a null DSource gets the plain label.
            if (location.DSource != null && location.DSource.Contains("(i)"))
                location.DSource = DSourceInterpolated ?? "";
            else
                location.DSource = DSource ?? "";

            location.GNearestStationStart = meteonormHours.RadiationNearestStationStart;
            location.GNearestStationEnd = meteonormHours.RadiationNearestStationEnd;
            location.UncertaintyOfInterpolation = meteonormHours.UncertaintyOfInterpolation;
            location.YearToYearVariability = meteonormHours.YearToYearVariability;
            location.ShareOfSatelliteData = meteonormHours.ShareOfSatelliteData;
            return meteonormHours;
        }

        /// <summary>
        /// A code of 0 is silent; any other value goes to both the console and the error log.
        /// </summary>
        private static void ReportError(float msg) {
            if (msg != 0) {
                Console.WriteLine(">>>>>>>>>>>>>> Error mn8.2 <<<<<<<<<<<<<<<<<<<<<<<<");
                Console.WriteLine(msg);
                Log.Error($">>>>>>>>>>>>>> mn8.2 <<<<<<<<<<<<<<<<<<<<<<<<");
                Log.Error(msg);
            }
        }

        /// <summary>
        /// loc.G and loc.T must each hold at least twelve monthly values. Irradiation is converted
        /// to Wh/m2 and temperature to Celsius before going into rows 0 and 1, and the other rows
        /// stay -999.
        /// </summary>
        public MeteonormHours GetHourlyClimateDataForMeasuredData(LocationWithMonthlyValues loc) {
            var meteonormHours = new MeteonormHours();

            _impdata = GetFillImport();
            for (var i = 0; i < 12; i++) {
                _impdata.fd[0, i] =
                    (float) _irradiationConverter.Convert(loc.G[i], loc.IrradiationUnit, IrradiationUnit.Wh_m2);
                _impdata.fd[1, i] = (float) _temperatureConverter.Convert(loc.T[i], loc.TemperatureUnit,
                    TemperatureUnit.Celsius);
            }

            // Setting the flag stops Calculate from overwriting the measured values just written.
            _importDataInitialized = true;
            var mn8Data = Calculate(loc.location);

            ReportError(mn8Data.fd[0, 8761]);

            meteonormHours.SetMn7Hours(mn8Data);
            // P10 and P90 are read directly from cells [0, 8762] and [3, 8762], the same cells
            // MeteonormHours exposes.
            loc.location.P10 = mn8Data.fd[0, 8762];
            loc.location.P90 = mn8Data.fd[3, 8762];
            // default timezone recommended by meteonorm users' guide
            if (loc.location.TZone < -12) loc.location.TZone = mn8Data.fd[1, 8762];

            return meteonormHours;
        }

        /// <summary>
        /// Builds a fresh 11 x 12 matrix with every cell set to -999, the marker for missing input.
        /// </summary>
        private static mnd_class1.impdata GetFillImport() {
            mnd_class1.impdata impdata;
            impdata = new mnd_class1.impdata();
            impdata.Initialize();
            for (var i = 0; i <= 10; i++)
            for (var j = 0; j <= 11; j++)
                impdata.fd[i, j] = -999;

            return impdata;
        }

        private void InitializeImportData() {
            // Replaces any earlier matrix, so measured values from a previous call do not carry
            // over.
            _impdata = default(mnd_class1.impdata);
            _impdata.Initialize();
            for (var i = 0; i < 11; i++)
            for (var j = 0; j < 12; j++)
                _impdata.fd[i, j] = -999; // Set unknown(missing) input data

            _importDataInitialized = true;
        }

        private void SetImportData(LocationWithMonthlyValues loc) {
            InitializeImportData();

            for (var i = 0; i < 12; i++) {
                _impdata.fd[0, i] =
                    (float) _irradiationConverter.Convert(loc.G[i], loc.IrradiationUnit, IrradiationUnit.Wh_m2);
                _impdata.fd[1, i] = (float) _temperatureConverter.Convert(loc.T[i], loc.TemperatureUnit,
                    TemperatureUnit.Celsius);
                _impdata.fd[2, i] = (float) loc.F[i];
                _impdata.fd[3, i] = (float) loc.H[i];
            }
        }

        private void SetLocationValues(Location location) {
            _lat = (float) location.Lat;
            _lon = (float) location.Lon;
            // Altitudes below -499 are raised to -499; for example, -600 becomes -499.
            _alt = location.Alt > -499 ? (float) location.Alt : -499;

            // An empty id is passed as null.
            _wmoId = !string.IsNullOrEmpty(location.WmoId) ? location.WmoId : null;

            // A zone of 0 or below -12 becomes -999. For example, 0 is sent as -999, while 1.5 is
            // sent unchanged.
            _timezone = location.TZone > -13 & location.TZone != 0 ? (float) location.TZone : -999;
        }
    }
}

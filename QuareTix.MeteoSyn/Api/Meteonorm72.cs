/*
 * Wraps the Meteonorm 7.2 generator from the mnd_70 modules to produce hourly climate series for a
 * location. Each request fills the shared import grid with monthly inputs or -999 markers and sets
 * the coordinate fields through SetPreCalculationData. Calculate then passes both to
 * get_meteo_gardazo_h, along with the folder that holds stations.mnd. The _isInitialized flag
 * carries state between these steps: a caller that prepared import data sets it so Calculate keeps
 * that data, and Calculate clears it afterwards. Results go into MeteonormHours, and selected
 * values are written back to the Location.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using log4net;
using static mnd_70.mnd_class1;
using static mnd_70.mnd_module1;

namespace QuareTix.MeteoSyn.Api
{
    public class Meteonorm72 : IMeteonormRepository
    {
        private static readonly ILog Logger = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        private readonly IrradiationConverter _irradiationConverter;
        private readonly string _mndPath;

        private readonly TemperatureConverter _temperatureConverter;
        private float _altitude;
        /// <summary>
        /// Monthly input grid, filled here over 11 rows by 12 months; row 0 takes irradiation in
        /// Wh/m², row 1 temperature in °C, and -999 marks a missing value.
        /// </summary>
        private impdata _importdata_structure;
        /// <summary>
        /// True means the grid was already prepared for the next Calculate; Calculate resets it to
        /// false after each call.
        /// </summary>
        private bool _isInitialized;
        private float _latitude;
        private float _longitude;
        private string _place;
        private bool _referencephi;
        private float _timeZone;

        public static string DSource => @"Synthetic data from Meteonorm 7.2";
        public static string DSourceInterpolated => @"Measured data from meteonorm7.2 stations, interpolated";

        public Meteonorm72(string mndPath, IrradiationConverter irradiationConverter,
            TemperatureConverter temperatureConverter)
        {
            if (irradiationConverter == null)
            {
                irradiationConverter = new IrradiationConverter();
            }

            if (temperatureConverter == null)
            {
                temperatureConverter = new TemperatureConverter();
            }

            if (string.IsNullOrEmpty(mndPath))
            {
                throw new FileNotFoundException(@"Meteonorm folder is empty.");
            }

            // Normalizes to exactly one trailing backslash, e.g. "C:\mn\\" and "C:\mn" both become
            // "C:\mn\", so plain concatenation with file names works.
            mndPath = mndPath.TrimEnd('\\') + @"\";
            if (!File.Exists(Path.Combine(mndPath, @"stations.mnd")))
            {
                throw new FileNotFoundException(mndPath + @"stations.mnd");
            }

            _mndPath = mndPath;
            _irradiationConverter = irradiationConverter;
            _temperatureConverter = temperatureConverter;
            _isInitialized = false;
        }

        public f8763_4s Calculate(Location location)
        {
            _referencephi = true;
            if (_importdata_structure.Equals(null))
            {
                _referencephi = false;
                InitializeEmptyImportData();
            }

            //Set temporary/temporal start and end date
            var gstart = (short) location.GStart;
            // A zero period falls back to 1991 through 2010, e.g. GStart 0 and GEnd 2005 gives
            // 1991 to 2005.
            gstart = gstart == 0 ? (short) 1991 : gstart;
            var gend = (short) location.GEnd;
            gend = gend == 0 ? (short) 2010 : gend;

            SetPreCalculationData(location);
            // Without prepared data the grid is reset to -999 everywhere, so no inputs from an
            // earlier request are reused.
            if (!_isInitialized)
            {
                InitializeEmptyImportData();
            }

            // Cleared before the call, so the next request must prepare its grid again or get the
            // empty one.
            _isInitialized = false;
            return get_meteo_gardazo_h(_place, "station", _latitude, _longitude, _altitude, _timeZone,
                0, gstart, gend, _importdata_structure, _mndPath, 1, "");
        }

        public MeteonormHours GetHourlyClimateData(ref Location location)
        {
            var wmoId = location.WmoId;
            Location loc;
            // Without a usable station ID or period, the calculation runs on the location itself,
            // and WmoId is cleared so SetPreCalculationData sends a null place. Otherwise a new
            // Location carrying only the station ID and period is used, with its other values as a
            // new Location has them.
            if (string.IsNullOrEmpty(location.WmoId) || location.WmoId.Equals("0") || location.GStart == 0)
            {
                location.WmoId = null;
                loc = location;
            }
            else
            {
                loc = new Location
                {
                    WmoId = location.WmoId,
                    GStart = location.GStart,
                    GEnd = location.GEnd
                };
            }

            Logger.Info($"Meteonorm: {loc.WmoId} {loc.Name} {loc.Lat:F5} {loc.Lon:F5} {loc.Alt:F5} {loc.TZone:F2}");
            var mn7Hours = new MeteonormHours();

            var mnDLA = Calculate(loc);
            // A nonzero value at row 0, column 8761 is treated as an error code and logged, but
            // processing continues.
            LogCalculationError(mnDLA.fd[0, 8761]);

            mn7Hours.SetMn7Hours(mnDLA);
            // Restores the original WmoId, which the first branch above may have cleared.
            location.WmoId = wmoId;
            location.P10 = mn7Hours.P10;
            location.P90 = mn7Hours.P90;
            // A time zone below -12 counts as unknown and is replaced by the value Meteonorm
            // returns at row 1, column 8762.
            if (location.TZone < -12.0)
            {
                location.TZone = mnDLA.fd[1, 8762];
            }

            // The location's periods are kept only when the grid's first value is set and a start
            // year was given; otherwise it takes the radiation and temperature periods found in
            // the result.
            var correctTemperaturesignal = _importdata_structure.fd[0, 0] != -999.0F & loc.GStart > 0.0;
            if (!correctTemperaturesignal)
            {
                location.GStart = mn7Hours.RadiationStart;
                location.GEnd = mn7Hours.RadiationEnd;
                location.TStart = mn7Hours.TemperatureStart;
                location.TEnd = mn7Hours.TemperatureEnd;
            }

            return mn7Hours;
        }

        private void LogCalculationError(float f)
        {
            // Errors go to both the console and the log, with the coordinates of the failing
            // request.
            if (f != 0.0F)
            {
                Console.WriteLine("Error in Meteonorm. Lon: {0}; Lat: {1}; Alt: {2}; Zone: {3}", _longitude, _latitude, _altitude, _timeZone);
                Console.WriteLine(f);
                Logger.ErrorFormat("Error in Meteonorm. Lon: {0}; Lat: {1}; Alt: {2}; Zone: {3}", _longitude, _latitude, _altitude, _timeZone);
                Logger.Error(f);
            }
        }

        public MeteonormHours GetHourlyClimateDataForMeasuredData(LocationWithMonthlyValues loc)
        {
            var meteonorm7Hours = new MeteonormHours();

            _importdata_structure = EmptyImportData();
            for (var i = 0; i < 12; i++)
            {
                _importdata_structure.fd[0, i] =
                    (float) _irradiationConverter.Convert(loc.G[i], loc.IrradiationUnit, IrradiationUnit.Wh_m2);

                _importdata_structure.fd[1, i] = (float) _temperatureConverter.Convert(loc.T[i], loc.TemperatureUnit,
                    TemperatureUnit.Celsius);
            }

            // Set after filling the grid so Calculate keeps these monthly values instead of
            // overwriting them with -999.
            _isInitialized = true;
            var mnDLA = Calculate(loc.location);
            LogCalculationError(mnDLA.fd[0, 8761]);

            meteonorm7Hours.SetMn7Hours(mnDLA);
            // P10 and P90 are read from the raw result at column 8762, rows 0 and 3, while
            // GetHourlyClimateData takes them from MeteonormHours.
            loc.location.P10 = mnDLA.fd[0, 8762];
            loc.location.P90 = mnDLA.fd[3, 8762];
            if (!(loc.location.TZone < -12.0))
            {
                return meteonorm7Hours;
            }

            loc.location.TZone = mnDLA.fd[1, 8762];

            return meteonorm7Hours;
        }

        private static impdata EmptyImportData()
        {
            var importdataStructure = new impdata();
            importdataStructure.Initialize();
            // Same 11 by 12 fill as InitializeEmptyImportData, but it returns a new structure and
            // leaves the fields and the flag untouched.
            for (var i = 0; i <= 10; i++)
            {
                for (var j = 0; j <= 11; j++)
                {
                    importdataStructure.fd[i, j] = -999.0F;
                }
            }

            return importdataStructure;
        }

        private void InitializeEmptyImportData()
        {
            _importdata_structure = new impdata();
            _importdata_structure.Initialize();
            for (var i = 0; i < 11; i++)
            {
                for (var j = 0; j < 12; j++)
                {
                    _importdata_structure.fd[i, j] = -999.0F;
                }
            }

            // Marking the grid prepared makes the following Calculate use it as it is.
            _isInitialized = true;
        }

        private void SetImportData(LocationWithMonthlyValues l)
        {
            InitializeEmptyImportData();

            for (var i = 0; i < 12; i++)
            {
                _importdata_structure.fd[0, i] = (float) _irradiationConverter.Convert(l.G[i], l.IrradiationUnit,
                    IrradiationUnit.Wh_m2);
                _importdata_structure.fd[1, i] = (float) _temperatureConverter.Convert(l.T[i], l.TemperatureUnit,
                    TemperatureUnit.Celsius);
                _importdata_structure.fd[2, i] = (float) l.F[i];
                _importdata_structure.fd[3, i] = (float) l.H[i];
            }
        }

        private void SetPreCalculationData(Location l)
        {
            _latitude = (float) l.Lat;
            _longitude = (float) l.Lon;
            // A non-positive altitude is sent as -999, e.g. Alt 0 becomes -999 and Alt 450 stays
            // 450.
            _altitude = l.Alt > 0.0 ? (float) l.Alt : -999.0F;
            _place = !string.IsNullOrEmpty(l.WmoId) ? l.WmoId : null;
            // For example, TZone 1.0 passes as 1.0, while 0, or anything at or below -13, becomes
            // -999, so an offset of exactly zero is sent as unknown.
            _timeZone = l.TZone > -13.0 & l.TZone != 0.0 ? (float) l.TZone : -999.0F;
        }
    }
}

/*
 * Pipeline step that runs the Meteonorm 8 hourly calculation for a ClimateData's location and
 * stores the hours on it. The repository is built once from the configuration's MndPath. Execute
 * copies results and derived figures back onto the location and sets Error, which no later call
 * resets on the same instance.
 */
using System;

namespace QuareTix.MeteoSyn.Api {
    public class MeteonormCaller : IOperation<ClimateData> {
        private readonly IMeteonormRepository _meteonormRepository;

        public MeteonormCaller(MeteoSynConfig config) {
            Error = false;
            var mndPath = config.MndPath;
            var irradiationConverter = new IrradiationConverter();
            var temperatureConverter = new TemperatureConverter();
            _meteonormRepository = new Meteonorm8(mndPath, irradiationConverter, temperatureConverter);
        }

        public ClimateData Execute(ClimateData climateData) {
            Location inOut = climateData.Location;
            // The repository may change P10, P90 and WmoId on inOut, so those values are copied
            // back onto climateData.Location below.
            climateData.MeteonormHours = _meteonormRepository.GetHourlyClimateData(ref inOut);

            climateData.Location.P10 = inOut.P10;
            climateData.Location.P90 = inOut.P90;
            climateData.Location.Tm = climateData.MeteonormHours.TMean;
            climateData.Location.Gm = climateData.MeteonormHours.GMean;
            climateData.Location.WmoId = inOut.WmoId;
            if (climateData.Location.TZone < -12) climateData.Location.TZone = climateData.MeteonormHours.TZone;

            SetLocationValues(climateData.Location, climateData.MeteonormHours);

            // set Error flag when weather data is not available
            if (climateData.MeteonormHours.ErrorCode > 0 || climateData.MeteonormHours.GMean <= 0) Error = true;

            return climateData;
        }

        public bool Error { get; private set; }

        private void SetLocationValues(Location loc, MeteonormHours data) {
            // An empty label, or one containing "7.2", is replaced. For example, an empty WmoId
            // gives "Meteonorm 8.2(i)", while the restored id "extra" is non-empty and gives the
            // plain label.
            if (string.IsNullOrEmpty(loc.DSource) || loc.DSource.Contains("7.2"))
                loc.DSource = string.IsNullOrEmpty(loc.WmoId)
                    ? Meteonorm8.DSourceInterpolated
                    : Meteonorm8.DSource;

            // A zone within 0.1 of zero counts as unset; for example, 0.05 is replaced by the
            // result's zone.
            if (Math.Abs(loc.TZone - 0) < 0.1) loc.TZone = data.TZone;

            if (loc.Alt < 1) loc.Alt = data.Alt;

            //due to meteonorm bug Import of 0 is not used
            if (loc.GStart < 1950) loc.GStart = data.GStartYear;

            // due to meteonorm bug Import of 0 is not used
            if (loc.GEnd < 1950) loc.GEnd = data.GEndYear;

            loc.GNearestStationStart = data.RadiationNearestStationStart;
            loc.GNearestStationEnd = data.RadiationNearestStationEnd;
            loc.UncertaintyOfInterpolation = data.UncertaintyOfInterpolation;
            loc.ShareOfSatelliteData = data.ShareOfSatelliteData;
            loc.YearToYearVariability = data.YearToYearVariability;
        }
    }
}

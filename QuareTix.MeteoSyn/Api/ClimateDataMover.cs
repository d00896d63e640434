/*
 * Pipeline step that moves Meteonorm hourly results into WBV form. It computes the yearly mean
 * temperature and the G total, and builds the WBV header from the location with those two values.
 * It then copies the hourly G, T, F and H values into the WBV time steps. Any exception sets Error
 * instead of propagating.
 */
using System;
using BravoMex.Common;
using static MN9.SelraTor.OriginalMethodsAndClasses;

namespace QuareTix.MeteoSyn.Api
{
    public class ClimateDataMover : IOperation<ClimateData>
    {
        private ClimateData _climateData;

        public ClimateData Execute(ClimateData climateData)
        {
            try
            {
                _climateData = climateData;

                //calculate mean values

                var tm = 0.0;
                var gm = 0.0;

                // tm and gm must start at zero because CalcMeanTandG adds onto the values passed
                // in.
                CalcMeanTandG(_climateData.MeteonormPersistentData, ref tm, ref gm);

                // The header is rebuilt from Location here, so Gm and Tm have to be set afterwards
                // or they would be lost.
                _climateData.WbvHeader = WbvLocationMapper.LocationToWbvHeader(_climateData.Location);

                _climateData.WbvHeader.Gm = gm;
                _climateData.WbvHeader.Tm = tm;

                MoveDataToWbvContent();

                Error = false;
            }
            catch (Exception)
            {
                // A failure such as a source array shorter than HoursInYear ends up here, and the
                // partly filled data is still returned.
                Error = true;
            }

            return _climateData;
        }

        public bool Error { get; private set; }

        public void MoveDataToWbvContent()
        {
            // TimeSteps and all four source arrays must hold at least HoursInYear entries, or the
            // indexing throws.
            for (int i = 0; i < WbvConstants.HoursInYear; i++)
            {
                _climateData.WbvContent.TimeSteps[i].G = _climateData.MeteonormPersistentData.G[i];
                _climateData.WbvContent.TimeSteps[i].T = _climateData.MeteonormPersistentData.T[i];
                _climateData.WbvContent.TimeSteps[i].F = _climateData.MeteonormPersistentData.F[i];
                _climateData.WbvContent.TimeSteps[i].H = _climateData.MeteonormPersistentData.H[i];
            }
        }

        public void CalcMeanTandG(MeteonormPersistentData data, ref double t, ref double g)
        {
            for (int i = 0; i < WbvConstants.HoursInYear; i++)
            {
                t += data.T[i];
                g += data.G[i];
            }

            // Only t is divided: with every hourly T at 10, t becomes 10, while g stays the sum of
            // all hourly G values.
            t /= WbvConstants.HoursInYear;
        }
    }
}

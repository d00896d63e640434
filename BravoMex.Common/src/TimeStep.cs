/*
 * Four doubles for one hourly entry; WbvFileReader sets -999 for fields its chosen layout lacks.
 */
namespace BravoMex.Common
{
    public class TimeStep
    {
        public double F;
        public double G;
        public double H;
        public double T;
    }
}

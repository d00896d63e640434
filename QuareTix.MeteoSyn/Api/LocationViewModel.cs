/*
 * Read-only view over a Location. Name, place, coordinates, means and file name are read from the
 * wrapped instance on each access, so later changes to that instance show up here.
 */
namespace QuareTix.MeteoSyn.Api {
    public class LocationViewModel {
        public LocationViewModel(Location outer) {
            inner = outer;

        }
        private readonly Location inner;

        public string Name {
            get { return inner.Name; }
        }

        public string Country {
            get { return inner.Country; }
        }

        public string State {
            get { return inner.State; }
        }

        public double Lat {
            get { return inner.Lat; }
        }

        public double Lon {
            get { return inner.Lon; }
        }

        /// <summary>
        /// PCode, DSource, GStart and GEnd are stored on the view itself and are never read from or
        /// written to the wrapped Location.
        /// </summary>
        public string PCode { get; set; }
        public string DSource { get; set; }
        public int GStart { get; set; }
        public int GEnd { get; set; }
        public double Gm { get { return inner.Gm; } }
        public double Tm { get { return inner.Tm; } }
        public string FileName { get { return inner.FileName; } }
    }
}

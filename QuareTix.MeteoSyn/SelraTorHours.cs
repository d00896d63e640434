namespace QuareTix.MeteoSyn
{
    using System;
    using QuareTix.MeteoSyn.Api;

    /// <summary>
    /// Selrator hours.
    /// </summary>
    public class SelraTorHours
    {
        /// <summary>
        /// The f.
        /// </summary>
        private double[] _FF = new double[8760];

        /// <summary>
        /// The gh.
        /// </summary>
        private double[] _Gh = new double[8760];

        /// <summary>
        /// The rh.
        /// </summary>
        private double[] _RH = new double[8760];

        /// <summary>
        /// The ta.
        /// </summary>
        private double[] _Ta = new double[8760];

        /// <summary>
        /// Initializes a new instance of the <see cref="QuareTix.MeteoSyn.SelraTorHours"/> class.
        /// </summary>
        /// <param name="meteo">Meteo.</param>
        public SelraTorHours(MeteonormHours meteo)
        {
            // sumGh is accumulated but not used after the loop.
            double sumGh = 0;
            for (int i = 0; i < 8760; ++i)
            {
                // Row 0 of fd is irradiance, rounded half away from zero, so 2.5 becomes 3 and not
                // the banker's 2.
                this.Gh[i] = Math.Round((double)meteo.hours.fd[0, i] * 1, MidpointRounding.AwayFromZero);
                sumGh += this.Gh[i];
                // Rows 1 to 3 of fd map to Ta, FF and RH and are copied unrounded; fd must have at
                // least 4 rows and 8760 columns.
                this.Ta[i] = meteo.hours.fd[1, i];
                this.FF[i] = meteo.hours.fd[2, i];
                this.RH[i] = meteo.hours.fd[3, i];
            }
        }

        /// <summary>
        /// Gets the FF.
        /// </summary>
        /// <value>The FF.</value>
        public double[] FF
        {
            get { return this._FF; }
            set { this._FF = value; }
        }

        /// <summary>
        /// Gets Gh.
        /// </summary>
        /// <value>The Gh.</value>
        public double[] Gh
        {
            get { return this._Gh; }
            set { this._Gh = value; }
        }

        /// <summary>
        /// Gets the RH.
        /// </summary>
        /// <value>The RH.</value>
        public double[] RH
        {
            get { return this._RH; }
            set { this._RH = value; }
        }

        /// <summary>
        /// Gets the Ta.
        /// </summary>
        /// <value>The Ta.</value>
        public double[] Ta
        {
            get { return this._Ta; }
            set { this._Ta = value; }
        }
    }
}

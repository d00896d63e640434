namespace MinuteSplitter
{
    /// <summary>
    /// Properties that control what should be written to output and how mathematical issues can be resolvedconfiguration of different settings of the library
    /// </summary>
    public class ConfigInfo
    {
        /// <summary>
        /// Can be set "true", please ask if you need it
        /// </summary>
        public bool WithInputData = false;

        /// <summary>
        /// Can be set "true", please ask if you need it
        /// </summary>
        public bool WithClearSky = false;

        /// <summary>
        /// The number of digits is restricted inside the library
        /// </summary>
        public int NrOfDigits = 3;

        /// <summary>
        /// The decimal separators is restricted inside the library
        /// </summary>
        public string DecimalSeparator = ".";

        /// <summary>
        /// Export setting for PV*SOL
        /// </summary>
        public bool ExportForTORRIZA = true;

        /// <summary>
        /// More or even 100 iterations per hour were nessesary if a hour irradiance can not be converted to 60 positive kti values with a mean kti around 1.0 
        /// </summary>
        public int MaxIterationsPerHour = 50;

        /// <summary>
        /// Use the NREL SPA algorithm instead of DIN 5034 for the sun position
        /// </summary>
        public bool UseNrelSpa = false;

        /// <summary>
        /// In some rare cases it can be a probelm to read the predefined random numbers
        /// </summary>
        public bool UsePredefinedRandomNumbers = false;
    }
}

/*
 * Abstract base for wrappers around Meteonorm result matrices. It holds raw hour, minute and
 * import matrices and declares the summary properties subclasses compute from them. It also keeps
 * a map from library error codes to German messages. The constructor marks part of the import
 * matrix as missing with -999.
 */
using System.Collections.Generic;
using mnd_70;
using mnd_70.Properties;

namespace QuareTix.MeteoSyn.Api {
    /// <summary>
    ///     Stores empty import matrix values. Not all methods neeed to be inplemented:
    /// </summary>
    public abstract class MeteonormData {
        /// <summary>
        /// Raw library structures. Subclasses such as MeteonormHours replace hours with their own
        /// copy of a calculation result.
        /// </summary>
        public mnd_class1.f8765_4s hours;
        public mnd_class1.impdata import;
        public mnd_class1.f8765_4s minutes;

        /// <summary>
        ///     meteonorm error code. 0 no error
        /// </summary>
        public abstract double ErrorCode { get; }

        public abstract string ErrorMessage { get; }

        public abstract int GEndYear { get; }

        public abstract double GMean { get; }

        public abstract int GStartYear { get; }

        public abstract double TMean { get; }

        /// <summary>
        /// Keys are floats because codes are read straight from float matrix cells. Lookups need an
        /// exact match, so a code such as 1.5 has no entry and MeteonormHours reports "Unknown
        /// Error" for it.
        /// </summary>
        protected readonly Dictionary<float, string> errorMsg = new Dictionary<float, string> {
            {0, "Kein Fehler"},
            {1, "Interpolation nicht möglich"},
            {2, "Generierung der Tageswerte der Globalstrahlung nicht möglich"},
            {3, "Generierung der Stundenwerte der Globalstrahlung nicht möglich"},
            {4, "Generierung der Minutenwerte der Globalstrahlung nicht möglich"},
            {5, "Generierung der Diffusstrahlung nicht möglich"},
            {6, "Generierung der Temperatur nicht möglich"},
            {7, "Generierung der Windgeschwindigkeit nicht möglich"},
            {8, "Generierung der Niederschlagsdaten nicht möglich"},
            {9, "Generierung der relativen Feuchte nicht möglich"},
            {10, "Generierung der langwelligen Strahlung nicht möglich"},
            {11, "Generierung der Sonnenscheindauer nicht möglich"},
            {12, "Meteodaten nicht gefunden"},
            {101, "Wmo Station nicht gefunden"},
            {-999, "Fehler MeteoDll"}
        };

        public MeteonormData() {
            import.Initialize();

            // Only rows 0 to 3 of the twelve month columns are set to -999 here.
            for (var i = 0; i <= 3; i++)
            for (var j = 0; j <= 11; j++)
                import.fd[i, j] = -999;
        }
    }
}

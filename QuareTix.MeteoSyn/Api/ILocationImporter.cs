/*
 * Location import contract: copying a file and naming its destination, completing a location,
 * calling Meteonorm with monthly values, creating a WBV from hourly rows, and adding or checking
 * database records. CompleteLocation and CreateWBV take the location by ref, so implementations
 * may replace it.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace QuareTix.MeteoSyn.Api
{
    [Obfuscation(Exclude = true)]
    public interface ILocationImporter
    {
        string Wbv { get; }

        List<ClimateDataRow> Hours { get; }

        bool CallMeteonorm(LocationWithMonthlyValues loc);
        bool CompleteLocation(ref Location loc);
        string CopyFile(string file);
        bool CreateWBV(ref Location loc, List<ClimateDataRow> hours);

        bool FileIsInMeteoFolder(string file);
        string GetDestinationFilename(string file);
        bool ImportLocation(string file, Location location, bool onlyAddToDb = false);
        bool LocationIsInDatabase(Location loc);

        void SaveLocationToDatabase(Location location);
    }
}

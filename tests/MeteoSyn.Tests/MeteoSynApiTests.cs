using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using BravoMex.Common;
using MN9.BravoMex;
using QuareTix.MeteoSyn.Api;
using Xunit;

namespace MeteoSyn.Tests
{
    /// <summary>
    /// The API as the program opens it, each test on a new temporary data folder (ConfigObj's one
    /// data folder, with MeteoSynConfig.DataDir inside it).
    /// </summary>
    public class MeteoSynApiTests : DataFolderTests
    {
        [Fact]
        public void OpeningOnAnEmptyDataFolderCopiesTheMasterDatabaseAndStartsMeteonorm()
        {
            Assert.False(File.Exists(_cfg.Database));

            new MeteoSynApi(_cfg);

            Assert.True(File.Exists(_cfg.Database));
            Assert.StartsWith("Meteonorm 9.0", MN9Wrapper.SingletonInstance.FullVersion);
        }

        [Fact]
        public void CountriesAreTheSeededOnesSortedByTheUiLanguage()
        {
            var api = new MeteoSynApi(_cfg);

            var countries = api.GetAllCountries(Sortlanguage.Deu);

            Assert.Contains(countries, c => c.wmo3 == "DEU" && c.deu == "Deutschland");
            Assert.Equal(countries.Select(c => c.deu).OrderBy(n => n, StringComparer.InvariantCultureIgnoreCase), countries.Select(c => c.deu));

            var english = ModelFor(api, "en-US");
            Assert.NotEmpty(english.AllCountries);
            Assert.Equal(english.AllCountries.Select(c => c.eng).OrderBy(n => n, StringComparer.InvariantCultureIgnoreCase), english.AllCountries.Select(c => c.eng));
            Assert.True(english.CountriesWithWeatherFiles.Count < english.AllCountries.Count);
            Assert.Equal("DEU", english.Iso2ToIso3("de"));
        }

        [Fact]
        public void CountryListsAreFilledUnderACultureWithoutANameColumn()
        {
            var api = new MeteoSynApi(_cfg);

            var model = ModelFor(api, "");

            Assert.NotEmpty(model.AllCountries);
            Assert.NotEmpty(model.CountriesWithWeatherFiles);
        }

        [Fact]
        public void LocationsOfACountry()
        {
            var api = new MeteoSynApi(_cfg);
            var seeded = api.GetAllLocations().Where(l => l.Country == "DEU").ToList();

            var names = api.GetLocationNamesForCountry("DEU");
            var withRanges = api.GetLocationNamesWithTimeRangeAndSourceForCountry("DEU");

            Assert.NotEmpty(seeded);
            Assert.Equal(seeded.Select(l => l.Name).OrderBy(n => n), names.Select(n => n.Name).OrderBy(n => n));
            var first = seeded[0];
            Assert.Contains(withRanges, n => n.ID == first.ID && n.GStart == first.GStart && n.GEnd == first.GEnd && n.DSource == first.DSource);
        }

        [Fact]
        public void ImportedWbvIsCopiedToTheUserFilesOfItsCountryAndFoundOnce()
        {
            var api = new MeteoSynApi(_cfg);
            var wbv = WriteWbv("Testhausen", "DEU", 1991, 2010, "1050");

            var id = api.ImportWbv(wbv);

            var copy = Path.Combine(_cfg.WbvPath, "_userfiles", "DEU", "Testhausen.wbv");
            Assert.True(File.Exists(copy));
            Assert.Equal(id, api.GetGuidForWbv(copy));
            Assert.Equal("Testhausen", api.GetLocation(id).Name);
            Assert.Equal(id, api.GetLocation(copy).ID);

            Assert.Equal(id, api.ImportWbv(wbv));
            Assert.Single(api.GetAllLocations(), l => l.Name == "Testhausen");
        }

        [Fact]
        public void ImportOfAFileMatchingARowWithoutFileGivesThatRowTheFile()
        {
            var api = new MeteoSynApi(_cfg);
            var row = api.GetAllLocations().First(l => l.Country == "DEU" && string.IsNullOrEmpty(l.FileName));
            var wbv = WriteWbv(row.Name, row.Country, row.GStart, row.GEnd, "1050");

            Assert.Equal(row.ID, api.ImportWbv(wbv));

            Assert.True(File.Exists(api.GetLocation(row.ID).FileName));
        }

        [Fact]
        public void ImportOfAnOlderFileWithoutP10AndP90()
        {
            var api = new MeteoSynApi(_cfg);
            var wbv = WriteWbv("Altdorf", "DEU", 1991, 2010, "");

            var id = api.ImportWbv(wbv);

            Assert.Equal(0, api.GetLocation(id).P10);
        }

        [Fact]
        public void LocationWhoseWeatherFileIsMissingIsRebuiltThroughMeteonorm()
        {
            var api = new MeteoSynApi(_cfg);
            var row = api.GetAllLocations().First(l => l.Country == "DEU" && string.IsNullOrEmpty(l.FileName));

            var rebuilt = api.GetLocation(new LocationName { ID = row.ID, Name = row.Name });

            Assert.Equal(row.ID, rebuilt.ID);
            Assert.True(File.Exists(rebuilt.FileName));
            var content = WbvFileReader.GetFileContent(rebuilt.FileName);
            Assert.Contains(content.Content.TimeSteps, t => t.G > 0);
            Assert.Equal(rebuilt.FileName, api.GetLocation(row.ID).FileName);
        }

        [Fact]
        public void MonthlyValuesWithAMissingMonthGiveAnInvalidMeteonormResult()
        {
            new MeteoSynApi(_cfg);
            var values = new LocationWithMonthlyValues { G = new double[] { -999, 1000, 2000, 3000, 4000, 5000, 5000, 4000, 3000, 2000, 1000, 1000 } };
            values.location.Lat = 48.14;
            values.location.Lon = 11.58;

            var result = MN9Wrapper.SingletonInstance.GetHourlyClimateDataForMeasuredData(ref values, true);

            Assert.False(result.HasValidResults);
        }

        [Fact]
        public void SelectionForTheHostIsKeptInTheIniFileOfTheDataFolder()
        {
            var api = new MeteoSynApi(_cfg);
            var ini = new IniFileHelper(Path.Combine(_root, "alsavex_config.ini"));
            var location = new Location { ID = Guid.NewGuid(), Name = "Testhausen", Country = "AUT", FileName = "/data/Testhausen.wbv" };

            Assert.Equal("DEU", api.GetSelectedCountry());
            api.WriteSelectedLocation(location);
            api.SetLastSelectionOk();
            api.SetProgramOpener("Map");

            Assert.Equal("/data/Testhausen.wbv", api.GetSelectedLocation());
            Assert.Equal(location.ID.ToString(), ini.ReadValue("MeteoSyn", "SelectedLocationGuid"));
            Assert.Equal("AUT", api.GetSelectedCountry());
            Assert.Equal("true", ini.ReadValue("MeteoSyn", "LastSelectionOk"));
            Assert.Equal("Map", api.GetProgramOpener());

            api.SetLastSelectionFalse();
            api.SetSelectedCountry(new Location { Country = "ITA" });

            Assert.Equal("false", ini.ReadValue("MeteoSyn", "LastSelectionOk"));
            Assert.Equal("ITA", api.GetSelectedCountry());
        }

        private CountryModel ModelFor(MeteoSynApi api, string culture)
        {
            var db = new PetaPoco.Database("Data Source=" + _cfg.Database + ";File Mode = 'Read Write';", "System.Data.SqlServerCe.4.0");
            var saved = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo(culture);
            try
            {
                return new CountryModel(new BoundingsQuery(db), new AllCountriesQuery(db), new CountriesWithWeatherFilesQuery(db));
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = saved;
            }
        }

        private string WriteWbv(string name, string country, int from, int to, string p10)
        {
            var header = new WbvHeader
            {
                Name = name, Kennung = "Wetterdaten", Inhalt = "T;G;WGS", NMin = 1, NMax = 8760, Ztznint = -1,
                Lat = 48.25, Lon = -11.5, Country = country, Alt = 520,
                ZeitraumVon = new DateTime(from, 1, 1), ZeitraumBis = new DateTime(to, 1, 1), DSource = "Test",
                Gm = 1100, Tm = 9.5, TZone = -1, Version = 3, P10 = p10, P90 = p10
            };
            var content = new WbvContent();
            for (int i = 0; i < WbvConstants.HoursInYear; i++)
                content.TimeSteps[i] = new TimeStep { T = i % 30 - 5, G = i % 24 * 10, F = i % 7 };
            Directory.CreateDirectory(Path.Combine(_root, "import"));
            var file = Path.Combine(_root, "import", name.Trim() + ".wbv");
            new WBVFileWriter().Write(file, header, content);
            return file;
        }
    }
}

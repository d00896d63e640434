using System;
using System.IO;
using BravoMex.Common;
using Xunit;

namespace MeteoSyn.Tests
{
    public class WbvFileTests
    {
        [Fact]
        public void HeaderAndHourlyValuesWrittenAreReadBack()
        {
            var header = new WbvHeader
            {
                Name = "Testort", Kennung = "Wetterdaten", Inhalt = "T;G;WGS", NMin = 1, NMax = 8760, Ztznint = 1,
                Lat = 48.25, Lon = 11.5, PCode = "80331", Country = "DEU", Bundesland = "BY", Alt = 520,
                ZeitraumVon = new DateTime(1991, 1, 1), ZeitraumBis = new DateTime(2010, 1, 1), DSource = "Test",
                Gm = 1100, Tm = 9.5, TZone = 1, Version = 5, Wmo = "10865", P10 = "1050", P90 = "1150",
                GNearestStationStart = 1995, GNearestStationEnd = 2005, UncertaintyOfInterpolation = 2.5,
                ShareOfSatelliteData = 0.25, YearToYearVariability = 4.5
            };
            var content = new WbvContent();
            for (int i = 0; i < WbvConstants.HoursInYear; i++)
                content.TimeSteps[i] = new TimeStep { T = i % 30 - 5, G = i % 24 * 10, F = i % 7 };
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".wbv");

            try
            {
                new WBVFileWriter().Write(file, header, content);

                var read = WbvHeaderReader.GetHeader(file);
                Assert.Equal(("Testort", "Wetterdaten", "T;G;WGS", 1, 8760), (read.Name, read.Kennung, read.Inhalt, read.NMin, read.NMax));
                Assert.Equal((48.25, 11.5, 520.0, 1.0), (read.Lat, read.Lon, read.Alt, read.TZone));
                Assert.Equal(("80331", "DEU", "BY", "Test", "10865"), (read.PCode, read.Country, read.Bundesland, read.DSource, read.Wmo));
                Assert.Equal((1991, 2010), (read.ZeitraumVon.Year, read.ZeitraumBis.Year));
                Assert.Equal((1100.0, 9.5, (byte)5, "1050", "1150"), (read.Gm, read.Tm, read.Version, read.P10, read.P90));
                Assert.Equal((1995, 2005, 2.5, 0.25, 4.5), (read.GNearestStationStart, read.GNearestStationEnd,
                    read.UncertaintyOfInterpolation, read.ShareOfSatelliteData, read.YearToYearVariability));
                Assert.Equal(header.Hash, read.Hash);

                var wbv = WbvFileReader.GetFileContent(file);
                Assert.Equal(WbvConstants.HoursInYear, wbv.Content.TimeSteps.Length);
                for (int i = 0; i < WbvConstants.HoursInYear; i++)
                {
                    Assert.Equal(content.TimeSteps[i].T, wbv.Content.TimeSteps[i].T);
                    Assert.Equal(content.TimeSteps[i].G, wbv.Content.TimeSteps[i].G);
                    Assert.Equal(content.TimeSteps[i].F, wbv.Content.TimeSteps[i].F);
                }

                // a name of the full 255 characters
                header.Name = new string('a', 255);
                new WBVFileWriter().Write(file, header, content);
                Assert.Equal(header.Name, WbvHeaderReader.GetHeader(file).Name);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}

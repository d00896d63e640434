using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BravoMex.Common;
using BrideDex.MinuteSplitter;
using QuareTix.MeteoSyn.Api;
using Xunit;

namespace MeteoSyn.Tests
{
    /// <summary>
    /// The minute series of a weather file (MeteoSynMinutes and the minute splitter of BrideDex.MinuteSplitter), on a
    /// temporary data folder, with the weather file of NREL's site in Golden made through the API.
    /// </summary>
    public class MinuteSeriesTests : DataFolderTests
    {
        [Fact]
        public void MinuteSeriesKeepsTheHourlyIrradianceOfTheFileAndIsServedFromMinutesDbTheSecondTime()
        {
            var wbv = GoldenWbv();
            var hours = HourlyIrradiance(wbv);

            var minutes = new MeteoSynMinutes(_cfg).GetMinutes(wbv);

            Assert.Equal(525600, minutes.Count);
            for (int h = 0; h < 8760; h++)
            {
                // hours of at most 1.5 W/m² are dark to the splitter
                Assert.Equal(hours[h] <= 1.5 ? 0 : hours[h], minutes.Skip(h * 60).Take(60).Average(), 1e-6);
            }

            var db = new PetaPoco.Database("Data Source=" + Path.Combine(_cfg.DataDir, "minutes.db") + ";", "System.Data.SqlServerCe.4.0");
            Assert.Equal(1, db.Execute("UPDATE Minutes SET \"Values\" = @0", "[1.5,2.5]"));
            Assert.Equal(new List<double> { 1.5, 2.5 }, new MeteoSynMinutes(_cfg).GetMinutes(wbv));
        }

        [Fact]
        public void FileOutOfStepWithTheSunGivesNoMinutesAndTheNextFileIsSplitAgain()
        {
            var wbv = GoldenWbv();
            var late = Path.Combine(_root, "late.wbv");
            var file = WbvFileReader.GetFileContent(wbv);
            var shifted = Shift(HourlyIrradiance(wbv), 180);
            for (int h = 0; h < 8760; h++) file.Content.TimeSteps[h].G = (float)shifted[h];
            file.Header.Name = "Golden late";
            new WBVFileWriter().Write(late, file.Header, file.Content);
            var minuteSeries = new MeteoSynMinutes(_cfg);

            Assert.Null(minuteSeries.GetMinutes(late));
            Assert.Contains("not in sync", minuteSeries.Error);
            Assert.Equal(525600, minuteSeries.GetMinutes(wbv).Count);
            Assert.Equal("", minuteSeries.Error);
        }

        [Fact]
        public void SplitterWithNrelSpaGivesThePositionsOfNrelsPublishedExample()
        {
            var splitter = GoldenSplitter(true);
            splitter.SetInputData(HourlyIrradiance(GoldenWbv()));

            splitter.Run().First();

            // 17 October 2003, the minute 12:30 to 12:31 local standard time, taken at its middle
            var position = splitter.SunPositionMinutes[289 * 1440 + 12 * 60 + 30];
            Assert.Equal(50.11162, 90 - position.Elevation * 180 / Math.PI, 2);
            Assert.Equal(194.34024, position.Azimut * 180 / Math.PI, 2);
        }

        [Fact]
        public void CheckForSyncShiftsAnInputQuarterOfAnHourLateAndFailsWhenNoShiftFits()
        {
            var hours = HourlyIrradiance(GoldenWbv());
            var late = Shift(hours, 15);
            var splitter = GoldenSplitter(false);
            splitter.SetInputData(late);

            Assert.True(splitter.CheckForSync());
            for (int h = 0; h < 8760; h++)
                Assert.Equal((3 * late[h] + late[(h + 1) % 8760]) / 4, splitter.ListOfHourValues[h], 9);
            splitter.SetInputData(late);
            splitter.Run().First();
            Assert.Equal(-15, splitter.ShiftOfInputData);

            // a fortnight without measurements in summer leaves too much of the clear sky's energy unmatched
            var gap = hours.ToList();
            for (int h = 180 * 24; h < 194 * 24; h++) gap[h] = 0;
            var withGap = GoldenSplitter(false);
            withGap.SetInputData(gap);
            Assert.False(withGap.CheckForSync());

            var tooLate = GoldenSplitter(false);
            tooLate.SetInputData(Shift(hours, 180));
            Assert.False(tooLate.CheckForSync());
            Assert.Contains("not in sync", tooLate.Error);
            Assert.NotNull(tooLate.ListOfHourValues);
            // Run hands out the hourly clear sky instead, and no minutes
            tooLate = GoldenSplitter(false);
            tooLate.SetInputData(Shift(hours, 180));
            Assert.Equal(8760, tooLate.Run().Count());
            Assert.Contains("not in sync", tooLate.Error);
        }

        [Fact]
        public void SplitterTakesAValidLocationAfterRefusingInputOfTheWrongLength()
        {
            var splitter = new MinuteSplitter();

            Assert.False(splitter.SetInputData(new List<double> { 1, 2, 3 }));
            Assert.True(splitter.SetLocationInfo(new LocationInfo(39.742476, -105.1786, -7, 1830.14)));
        }

        private static MinuteSplitter GoldenSplitter(bool nrelSpa)
        {
            var splitter = new MinuteSplitter();
            splitter.SetConfigInfo(new ConfigInfo { UseNrelSpa = nrelSpa, UsePredefinedRandomNumbers = true });
            splitter.SetLocationInfo(new LocationInfo(39.742476, -105.1786, -7, 1830.14));
            return splitter;
        }

        /// <summary>The series as if it were measured the given minutes later (linear in between).</summary>
        private static List<double> Shift(List<double> hours, int minutes)
        {
            int n = hours.Count, whole = minutes / 60;
            double part = minutes % 60 / 60.0;
            return Enumerable.Range(0, n).Select(i =>
                (1 - part) * hours[(i - whole + n) % n] + part * hours[(i - whole - 1 + n) % n]).ToList();
        }

        private static List<double> HourlyIrradiance(string wbv)
        {
            return WbvFileReader.GetFileContent(wbv).Content.TimeSteps.Take(8760).Select(t => t.G).ToList();
        }

        /// <summary>The weather file of NREL's site in Golden, Colorado, made by the API through Meteonorm.</summary>
        private string GoldenWbv()
        {
            var golden = new MeteoSynApi(_cfg).CreateWbv(new Location
            {
                Name = "Golden", Country = "USA", Lat = 39.742476, Lon = -105.1786, Alt = 1830, TZone = -7, DSource = "Meteonorm 9.0"
            });
            return golden.FileName;
        }
    }
}

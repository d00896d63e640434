using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using QuareTix.Common;
using QuareTix.Common.UnitConversion;
using Xunit;

namespace MeteoSyn.Tests
{
    public class CommonLibraryTests
    {
        static readonly CultureInfo En = CultureInfo.GetCultureInfo("en-US");

        [Fact]
        public void UnitConvertConvertsBetweenSiAndUserUnitsAndFormats()
        {
            Assert.Equal(5.4e6, UnitConvert.ToSIvalue(1.5, Unit.Kilowattstunde));
            Assert.Equal(293.15, UnitConvert.ToSIvalue("20", "°C", En), 9);
            Assert.Equal(20.0, UnitConvert.ToUserValue(293.15, Quantity.Temperatur), 9);
            Assert.Equal("1,234,567.89 W", UnitConvert.ToUserValueAndUnitWithDecimalPlaces(1234567.891, Unit.Watt, 2, En));
            Assert.Equal("-12,300", UnitConvert.ToUserValueWithSignificantPlaces(-12345.6, Unit.Watt, 3, En));
            Assert.Throws<ArgumentOutOfRangeException>(() => UnitConvert.ToSIvalue(1.0, "furlong"));
        }

        [Fact]
        public void UnitExtensionShowsValuesInTheUnitsOfTheCurrentSystem()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            var units = UnitExtension.Instance;
            try
            {
                Thread.CurrentThread.CurrentCulture = En;
                units.CurrentSystem = UnitEnum.PVexpress;
                Assert.Equal("950.0 kWh", units.ValueAndUnit(950.0, 1, ALSAVEX_UnitGroups.Energie));
                Assert.Equal("1.5 MWh", units.ValueAndUnit(1500.0, 1, ALSAVEX_UnitGroups.Energie));
                Assert.Equal("20.0 °C", units.ValueAndUnit(20.0, 1, ALSAVEX_UnitGroups.Temperatur));
                Assert.Equal(30.48, units.GetBasicValue(100.0, ALSAVEX_Units.feet), 9);

                units.CurrentSystem = UnitEnum.US;
                Assert.True(units.IsAWG());
                Assert.Equal("68 °F", units.ValueAndUnit(20.0, 0, ALSAVEX_UnitGroups.Temperatur));
                Assert.Equal("20.0 °C", units.ValueAndUnitFIX(20.0, 1, ALSAVEX_UnitGroups.Temperatur, ALSAVEX_Units.gradC));
                Assert.Equal("ft", units.UnitSign(units.UnitForQuantity("3", ALSAVEX_UnitGroups.Laenge)));
            }
            finally
            {
                units.CurrentSystem = UnitEnum.PVexpress;
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void UnitExtensionRefusesAnUnknownUnitSystemId()
        {
            var ex = Assert.Throws<Exception>(() => UnitExtension.Instance.UnitSystemID = Guid.NewGuid());
            Assert.StartsWith("Kein Einheitensystem", ex.Message);
        }

        [Fact]
        public void DataSeriesAggregatesHourlyValuesByDayAndMonth()
        {
            // hour h of day d holds 2*d °C (in SI: kelvin)
            var series = new DataSeries("T", Quantity.Temperatur, DataSeriesAggregation.Average);
            series.Prepare(1, 8760, TimeHelper.SecondsPerHour);
            for (int h = 0; h < 8760; h++)
            {
                series.Log(UnitConvert.ToSIvalue(2.0 * (h / 24), Unit.Celsius), TimeHelper.SecondsPerHour);
                series.Write();
            }
            series.Finish();

            series.PreparePlotting(0, TimeHelper.SecondsPerYear, TimeHelper.SecondsPerDay);
            Assert.Equal(365, series.PlottingCount);
            Assert.Equal(0.0, series.PlottingValues[0], 9);
            Assert.Equal(200.0, series.PlottingValues[100], 9);
            Assert.Equal(728.0, series.PlottingValues[364], 9);

            // February: days 31..58
            var culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = En;
                Assert.Equal("89 °C", series.GetUserValue(TimeHelper.SecondsPerMonth, TimeHelper.SecondsPerMonth + 28 * TimeHelper.SecondsPerDay));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
            Assert.Equal(364.0, UnitConvert.ToUserValue(series.YearlyValue, Quantity.Temperatur), 9);
        }

        [Fact]
        public void DataSeriesOfMaximaWithoutValuesAndThePlottingRangeOfPositiveValues()
        {
            var empty = new DataSeries("T", Quantity.Temperatur, DataSeriesAggregation.Max);
            empty.Prepare(1, 24, TimeHelper.SecondsPerHour);
            empty.Finish();
            Assert.Equal(empty.NullValue, empty.YearlyValue);

            // hour h holds 10 + h °C: the range starts at the lowest value
            var series = new DataSeries("T", Quantity.Temperatur, DataSeriesAggregation.Max);
            series.Prepare(1, 24, TimeHelper.SecondsPerHour);
            for (int h = 0; h < 24; h++)
            {
                series.Log(UnitConvert.ToSIvalue(10.0 + h, Unit.Celsius), TimeHelper.SecondsPerHour);
                series.Write();
            }
            series.PreparePlotting(0, TimeHelper.SecondsPerDay, TimeHelper.SecondsPerHour);
            Assert.Equal(10.0, series.MinPlottingValue, 9);
        }

        [Fact]
        public void DataSeriesPlottingGoesOnPastADayWithoutValue()
        {
            // Sum per hour; hour 0 adds +inf and -inf, which makes day 0 NaN
            var series = new DataSeries("E", Quantity.ThermischeEnergie, DataSeriesAggregation.Sum);
            series.Prepare(2, 72, TimeHelper.SecondsPerHour);
            for (int h = 0; h < 72; h++)
            {
                series.Log(h == 0 ? double.PositiveInfinity : 3.6e6 * (h / 24 + 1), TimeHelper.SecondsPerHour);
                if (h == 0) series.Log(double.NegativeInfinity, TimeHelper.SecondsPerHour);
                series.Write();
            }
            series.PreparePlotting(0, 3 * TimeHelper.SecondsPerDay, TimeHelper.SecondsPerDay);
            Assert.Equal(new[] { 0.0, 48.0, 72.0 }, series.PlottingValues);
        }

        [Fact]
        public void ZipperZipsAFolderAndUnzipsItIntoAnEmptiedFolder()
        {
            string root = Path.Combine(Path.GetTempPath(), "zip-" + Guid.NewGuid());
            string folder = Path.Combine(root, "Wetter");
            string file = Path.Combine(root, "readme.txt");
            string target = Path.Combine(root, "out");
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            File.WriteAllText(Path.Combine(folder, "sub", "a.csv"), "1;2;3");
            File.WriteAllText(file, "hallo");
            Directory.CreateDirectory(target);
            File.WriteAllText(Path.Combine(target, "old.txt"), "stale");
            try
            {
                var zipper = new Zipper();
                string zip = Path.Combine(root, "all.zip");
                zipper.ZipFiles(new List<string> { file }, new List<string> { folder + Path.DirectorySeparatorChar }, zip);
                zipper.UnzipFiles(zip, target);

                Assert.Equal("hallo", File.ReadAllText(Path.Combine(target, "readme.txt")));
                Assert.Equal("1;2;3", File.ReadAllText(Path.Combine(target, "Wetter", "sub", "a.csv")));
                Assert.False(File.Exists(Path.Combine(target, "old.txt")));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void TimeAndMathHelpersComputeKnownValues()
        {
            const string f = "dd.MM.yyyy HH:mm:ss";
            var inv = CultureInfo.InvariantCulture;
            Assert.Equal("01.01.2000 00:00:00", TimeHelper.ToString(0, f, inv));
            Assert.Equal("15.02.2000 00:00:00", TimeHelper.ToString(TimeHelper.GetSecondsUntilMidOfMonth(1), f, inv));
            Assert.Equal("01.03.2000 01:01:01", TimeHelper.ToString(5097600 + 3661, f, inv));
            Assert.Equal("31.12.2000 23:59:59", TimeHelper.ToString(TimeHelper.SecondsPerYear - 1, f, inv));
            Assert.Equal("31.12.1999 23:00:00", TimeHelper.ToString(-TimeHelper.SecondsPerHour, f, inv));
            Assert.True(MathHelper.AreClose(0.1 + 0.2, 0.3));
            Assert.False(MathHelper.AreClose(1.0, 1.0 + 1e-9));
        }

        [Fact]
        public void RefNameGivesTheNameOfAMemberOfAnyType()
        {
            Assert.Equal("Name", AlsavexExtensionMethods.RefName<FileInfo>(f => f.Name));
            Assert.Equal("Length", AlsavexExtensionMethods.RefName<FileInfo>(f => f.Length));
        }

        [Fact]
        public void GuiConfiguratorStylesAFormAndItsControls()
        {
            using (var form = new Form())
            {
                var header = new Label { Name = "lblHeader1" };
                var panel = new Panel { Name = "pnlCurrent" };
                var editor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
                panel.Controls.Add(editor);
                form.Controls.Add(header);
                form.Controls.Add(panel);

                GuiConfigurator.ConfigureParentWithChildren(form);

                Assert.Equal(Color.FromArgb(255, 255, 255).ToArgb(), form.BackColor.ToArgb());
                Assert.Equal(Color.FromArgb(10, 71, 129).ToArgb(), header.ForeColor.ToArgb());
                Assert.True(header.Font.Bold);
                Assert.Equal(Color.FromArgb(236, 241, 242).ToArgb(), panel.BackColor.ToArgb());
                Assert.Equal(Infragistics.Win.UIElementBorderStyle.Rounded4, editor.BorderStyle);
                Assert.False(form.ShowInTaskbar);
            }
        }

        [Fact]
        public void SplashRefusesABitmapWithoutAlpha()
        {
            using (var splash = new FormSplash())
            using (var bitmap = new Bitmap(40, 30, PixelFormat.Format24bppRgb))
            {
                var ex = Assert.Throws<ApplicationException>(() => splash.SetBitmap(bitmap, 255));
                Assert.Contains("Format32bppArgb", ex.Message);
            }
        }
    }
}

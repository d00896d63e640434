using System;
using System.Collections.Generic;
using System.IO;
using QuareTix.Common;
using QuareTix.Common.UnitConversion;

namespace CommonExample
{
    internal static class Program
    {
        private static void Main()
        {
            // Unit conversion: SI values shown in user units, and the unit systems of UnitExtension
            Console.WriteLine("Unit conversion");
            Console.WriteLine("  5,400,000 J        = " + UnitConvert.ToUserValueAndUnitWithDecimalPlaces(5.4e6, Unit.Kilowattstunde, 2));
            Console.WriteLine("  1234567.891 W      = " + UnitConvert.ToUserValueAndUnitWithSignificantPlaces(1234567.891, Quantity.Leistung, 4));
            Console.WriteLine("  20 °C in SI        = " + UnitConvert.ToSIvalue(20, Unit.Celsius) + " K");
            var units = UnitExtension.Instance;
            Console.WriteLine("  1500 kWh, metric   = " + units.ValueAndUnit(1500.0, 1, ALSAVEX_UnitGroups.Energie));
            units.CurrentSystem = UnitEnum.US;
            Console.WriteLine("  20 °C, US units    = " + units.ValueAndUnit(20.0, 1, ALSAVEX_UnitGroups.Temperatur));
            Console.WriteLine("  100 ft in m        = " + units.GetBasicValue(100.0, ALSAVEX_Units.feet));
            units.CurrentSystem = UnitEnum.PVexpress;

            // Data series: one year of hourly temperatures, averaged by day and by month
            var series = new DataSeries("Temperatur", Quantity.Temperatur, DataSeriesAggregation.Average);
            series.Prepare(1, 8760, TimeHelper.SecondsPerHour);
            for (int h = 0; h < 8760; h++)
            {
                double celsius = 10 - 10 * Math.Cos(2 * Math.PI * (h - 480) / 8760.0) + 4 * Math.Sin(2 * Math.PI * (h % 24 - 9) / 24.0);
                series.Log(UnitConvert.ToSIvalue(celsius, Unit.Celsius), TimeHelper.SecondsPerHour);
                series.Write();
            }
            series.Finish();
            series.PreparePlotting(0, TimeHelper.SecondsPerYear, TimeHelper.SecondsPerDay);
            Console.WriteLine("Data series (hourly temperature)");
            for (int d = 0; d < 3; d++)
                Console.WriteLine("  day {0,3} ({1})  {2:F2} °C", d + 1, TimeHelper.ToString(d * TimeHelper.SecondsPerDay, "dd.MM."), series.PlottingValues[d]);
            Console.WriteLine("  ... {0} daily values, plot range {1:F2} .. {2:F2} °C", series.PlottingCount, series.MinPlottingValue, series.MaxPlottingValue);
            int start = 0;
            for (int m = 0; m < 12; m++)
            {
                int stop = start + TimeHelper.GetSecondsOfMonth(m);
                Console.WriteLine("  month {0,2} ({1})  {2}", m + 1, TimeHelper.ToString(start, "MMM"), series.GetUserValue(start, stop));
                start = stop;
            }
            Console.WriteLine("  year mean          " + UnitConvert.ToUserValueWithDecimalPlaces(series.YearlyValue, Quantity.Temperatur, 2) + " °C");

            // Zip a folder and a file, then unzip them into another folder
            string root = Path.Combine(Path.GetTempPath(), "CommonExample");
            string folder = Path.Combine(root, "Wetter");
            string note = Path.Combine(root, "liesmich.txt");
            string zip = Path.Combine(root, "wetter.zip");
            string target = Path.Combine(root, "entpackt");
            Directory.CreateDirectory(Path.Combine(folder, "2024"));
            File.WriteAllText(Path.Combine(folder, "2024", "januar.csv"), "Tag;T\n1;1.5\n2;-0.5\n");
            File.WriteAllText(Path.Combine(folder, "station.txt"), "Beispielstation");
            File.WriteAllText(note, "Beispieldaten");
            var zipper = new Zipper();
            zipper.ZipFiles(new List<string> { note }, new List<string> { folder }, zip);
            zipper.UnzipFiles(zip, target);
            Console.WriteLine("Zip: {0} ({1} bytes), unzipped into {2}:", zip, new FileInfo(zip).Length, target);
            foreach (var file in Directory.GetFiles(target, "*", SearchOption.AllDirectories))
                Console.WriteLine("  {0} ({1} bytes)", file.Substring(target.Length + 1), new FileInfo(file).Length);
        }
    }
}

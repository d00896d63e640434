using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using QuareTix.MeteoSyn;
using QuareTix.MeteoSyn.Api;
using Xunit;

namespace MeteoSyn.Tests
{
    /// <summary>
    /// The create-location dialog: finding the place, creating its climate data from Meteonorm,
    /// typed monthly values or a download.
    /// </summary>
    public class CreateLocationTests
    {
        private static void Type(DataImportView view, int month, int column, string text)
        {
            ((DataGridView)view.Controls["gridMonths"]).Rows[month].Cells[column].Value = text;
        }

        private static string Shown(DataImportView view, int month, int column)
        {
            return Convert.ToString(((DataGridView)view.Controls["gridMonths"]).Rows[month].Cells[column].Value);
        }

        private static void Pick(DataImportView view, string combo, int index)
        {
            var box = (ComboBox)view.Controls[combo];
            box.SelectedIndex = index;
            typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(box, new object[] { EventArgs.Empty });
        }

        [Fact]
        public void TypedMonthsAreCheckedAndConvertedToDailySumsInWhAndCelsius()
        {
            var view = new DataImportView();
            var import = new LocationWithMonthlyValues();
            import.location.Name = "Testort";
            var presenter = new DataImportPresenter(view, import);

            // nothing typed yet: every month is marked, no values
            Assert.True(view.HasErrors);
            Assert.False(presenter.GetDataImportValues().HasValue);

            foreach (var m in Enumerable.Range(0, 12)) Type(view, m, 1, "1000");
            Assert.False(view.HasErrors);
            foreach (var text in new[] { "", "99999", "-5", "abc" })
            {
                Type(view, 4, 1, text);
                Assert.True(view.HasErrors);
            }
            Type(view, 4, 1, "1000");
            Assert.False(view.HasErrors);

            // one temperature typed asks for all twelve, each within its range
            Type(view, 0, 2, "0");
            Assert.True(view.HasErrors);
            foreach (var m in Enumerable.Range(1, 11)) Type(view, m, 2, "10");
            Assert.False(view.HasErrors);
            Type(view, 3, 2, "70");
            Assert.True(view.HasErrors);
            Type(view, 3, 2, "10");

            // the shown values follow the unit: kWh/m2 a month (January 31 days), degrees Fahrenheit
            Pick(view, "cbIrradiationUnit", view.IrradiationUnits.Keys.ToList().IndexOf(IrradiationImportUnit.kWhm_m2));
            Pick(view, "cbTempUnit", view.TempUnits.Keys.ToList().IndexOf(TemperatureUnit.Fahrenheit));
            Assert.Equal(31.0, double.Parse(Shown(view, 0, 1)), 6);
            Assert.Equal(32.0, double.Parse(Shown(view, 0, 2)), 6);

            // a period that is no pair of years is marked
            view.Von = "2020";
            view.Bis = "2010";
            Assert.False(presenter.GetDataImportValues().HasValue);
            view.Bis = "2021";

            var values = presenter.GetDataImportValues().Value;
            Assert.Equal(1000.0, values.G[0], 6);
            Assert.Equal(0.0, values.T[0], 6);
            Assert.Equal(2020, values.location.GStart);
            Assert.Equal(2021, values.location.TEnd);
        }
    }
}

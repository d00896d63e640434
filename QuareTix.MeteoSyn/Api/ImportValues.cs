/*
 * Pairs one location with its imported hourly data.
 */
namespace QuareTix.MeteoSyn.Api
{
    using System.Windows.Forms;
    using QuareTix.MeteoSyn.Infrastructure;

    public class ImportValues
    {
        public ImportData ImportData { get; set; }
        public Location Location { get; set; }
    }
}

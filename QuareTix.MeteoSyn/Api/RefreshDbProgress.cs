/*
 * Plain progress record that pairs a count with a text.
 */
namespace QuareTix.MeteoSyn.Api
{
    public class RefreshDbProgress
    {
        public int Count { get; set; }
        public string Text { get; set; }
    }
}

/*
 * Carries an integer Count and a Text string as one message.
 */
namespace QuareTix.MeteoSyn
{
    public class ProgressBarMessage
    {
        public int Count { get; set; }
        public string Text { get; set; }
    }
}

/*
 * Bundles one file's header and hourly content with error status fields.
 */
namespace QuareTix.Common
{
    public class WbvFile
    {
        public WbvContent Content = new WbvContent();
        public string FilePath;
        public WbvHeader Header = new WbvHeader();
        public bool Error;
        public string ErrorMessage;
    }
}

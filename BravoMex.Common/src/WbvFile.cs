/*
 * Groups a path, header, hourly content and error state; Content and Header start as fresh
 * objects.
 */
namespace BravoMex.Common
{
    public class WbvFile
    {
        public string            FilePath;
        public WbvContent        Content = new WbvContent();
        public bool              Error;
        public string            ErrorMessage;
        public WbvHeader        Header = new WbvHeader();
    }
}

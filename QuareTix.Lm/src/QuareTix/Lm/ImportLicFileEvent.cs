// ReSharper disable once CheckNamespace
namespace QuareTix.Lm
{
    internal class ImportLicFileEvent : IApplicationEvent
    {

    }
}

// ReSharper disable once CheckNamespace
namespace QuareTix.Lm
{
    /// <summary>
    /// Holds the license values passed at construction in a readonly field for subscribers.
    /// </summary>
    internal class UpdateLicenseEvent : IApplicationEvent
    {
        internal readonly LicenseValues _lic;

        public UpdateLicenseEvent(LicenseValues lic)
        {
            _lic = lic;
        }
    }
}

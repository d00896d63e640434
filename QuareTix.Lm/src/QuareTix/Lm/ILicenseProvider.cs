/*
 * Defines the license type and status enumerations and the public provider contract, whose
 * validate, register and form calls return LicenseValues while UnRegister returns a bool.
 */
using System.Runtime.InteropServices;

namespace QuareTix.Lm
{
    /// <summary>
    /// Exposes LicenseType to COM; the two status enums and the interface here have no such
    /// attribute of their own.
    /// </summary>
    [ComVisible(true)]
    public enum LicenseType
    {
        /// <summary>
        /// Values are implicit, starting at 0 in declaration order, so inserting or reordering
        /// members changes the stored or COM-visible numbers.
        /// </summary>
        TimeVersion,
        NetworkVersion,
        FullVersion,
        None,
        Region
    }

    public enum LicStatus
    {
        Ok,
        SerialUnknown,
        AllreadyRegistered,
        InternalError,
        SerialBlocked,
        Other,
        Unregistered,
        CantUnregister,
    }

    public enum LicStatus2
    {
        None,
        ShowUrl,
        ShowText,
        ShowProgress,
        ActionNeeded
    }

    public interface ILicenseProvider
    {
        LicenseValues Validate();
        LicenseValues ValidateSilent();
        LicenseValues ValidateWithGui();
        LicenseValues ShowRegistrationForm();
        bool UnRegister(bool all);
        LicenseValues Register(UserData userData);
    }
}

namespace QuareTix.Common
{
    // Types the about/registration dialog contract (IInfoPresenter, IInfoView) passes around.
    // Nothing in the code reads a member of them, so they carry none.

    /// <summary>Registration values shown by the info dialog.</summary>
    public class LicenseInfo
    {
    }

    /// <summary>Company details shown by the info dialog.</summary>
    public interface ICompany
    {
    }

    /// <summary>One program file listed by the info dialog.</summary>
    public class ProgrammFileInfo
    {
    }
}

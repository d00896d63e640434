/*
 * Contract for the presenter behind an info view: it exposes read-only product, company, license
 * and file details, a settable active tab and license-agreement flag, and four registration
 * actions.
 */
using System.Collections.Generic;
using System.Drawing;
namespace QuareTix.Common
{
  public interface IInfoPresenter
  {
    bool HasKopierschutz { get; }

    int ActiveTab { get; set; }

    bool HasLicenseAgreement { get; set; }

    LicenseInfo RegistrationInfo { get; }

    string ProgrammNameVersionRelease { get; }

    Bitmap AppIcon { get; }

    string ImageCompanyPath { get; }

    string LicensePath { get; }

    ICompany CompanyInfo { get; }

    string ProductName { get; }

    List<ProgrammFileInfo> FileList();

    string CopyRightOtherModules { get; }

    void Register();

    void Activate();

    void DeleteRegistration();

    void ChangeRegistration();
  }
}

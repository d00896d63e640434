/*
 * View contract that receives an IInfoPresenter and the LicenseInfo values to show.
 */
namespace QuareTix.Common
{
  public interface IInfoView
  {
    void SetPresenter(IInfoPresenter presenter);

    void SetRegistrationValues(LicenseInfo licenseInfo);
  }
}

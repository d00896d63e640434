/*
 * Declares the internal validator with the same six method signatures as ILicenseProvider, adding
 * HasValidLicense and Dispose.
 */
using QuareTix.Lm;

namespace Validation
{
	internal interface ILicenseValidator
	{
		LicenseValues Validate();

		LicenseValues ValidateSilent();

		LicenseValues Register(UserData userData);

		bool UnRegister(bool all);

		LicenseValues ValidateWithGui();

		bool HasValidLicense();

		LicenseValues ShowRegistrationForm();

		void Dispose();
	}
}

/*
 * Declares registration operations that each take UserData, except ResetRegistration, which takes
 * no argument.
 */
using QuareTix.Lm;

namespace Registration
{
	internal interface IRegistrationService
	{
		void Register(UserData userData);

		void UnRegister(UserData userData);

		void Reactivate(UserData userData);

		void RenewLicense(UserData userData);

		void ResetRegistration();
	}
}

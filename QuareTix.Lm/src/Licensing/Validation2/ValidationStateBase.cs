/*
 * Base for validation results, holding a product name, a success flag that starts true, and a
 * message; subclasses call MarkFailed to record a message and clear the flag, and IsTrial and
 * ProductVersion return that flag and message.
 */
using ProductInfo;

namespace Licensing.Validation2
{
	internal class ValidationStateBase : IProductInfo
	{
		private string productName;

		private bool success;

		private string message;

		protected ValidationStateBase(string dataAccessProgramName)
		{
			productName = dataAccessProgramName;
			success = true;
		}

		public string ProductName()
		{
			return productName;
		}

		private void SetProductName(string value)
		{
			productName = value;
		}

		public bool IsTrial()
		{
			return success;
		}

		protected void SetIsSuccess(bool value)
		{
			success = value;
		}

		public string ProductVersion()
		{
			return message;
		}

		protected void SetSecondaryMessage(string value)
		{
			message = value;
		}

		protected void MarkFailed(string response)
		{
			SetSecondaryMessage(response);
			SetIsSuccess(false);
		}
	}
}

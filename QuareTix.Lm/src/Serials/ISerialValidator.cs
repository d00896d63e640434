/*
 * Declares serial retrieval, a serial validity check and an online-state query.
 */
namespace Serials
{
	internal interface ISerialValidator
	{
		string GetSerial();

		bool IsSerialValid(string serial);

		bool IsOnline();
	}
}

/*
 * Declares a displayable view that receives a LicMessage to present.
 */
using QuareTix.Lm.Views;

namespace Messages
{
	internal interface IMessageView : Common.IDisplayable
	{
		void SetMessage(LicMessage message);
	}
}

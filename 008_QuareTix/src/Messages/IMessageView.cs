using QuareTix.Lm.Views;
using NwbqDLYCsRhOH9WR9Xh;

namespace Messages
{
	internal interface IMessageView : Common.IDisplayable
	{
		void SetMessage(LicMessage message);
	}
}

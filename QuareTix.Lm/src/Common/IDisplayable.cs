/*
 * Declares a single parameterless Show method for anything that can be displayed.
 */
namespace Common
{
	internal interface IDisplayable
	{
		void Show();
	}
}

/*
 * Declares eleven methods, each returning a System.Drawing.Color for one theme role such as
 * background, border or accent.
 */
using System.Drawing;

namespace Theming
{
	internal interface IThemeColors
	{
		Color BackColor();

		Color ForeColor();

		Color BorderColor();

		Color HeaderColor();

		Color ButtonColor();

		Color HoverColor();

		Color PressedColor();

		Color DisabledColor();

		Color AccentColor();

		Color LinkColor();

		Color ShadowColor();
	}
}

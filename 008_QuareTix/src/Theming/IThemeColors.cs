using System.Drawing;

namespace Theming
{
	internal interface IThemeColors
	{
		Color BackColor { get; }

		Color ForeColor { get; }

		Color BorderColor { get; }

		Color HeaderColor { get; }

		Color ButtonColor { get; }

		Color HoverColor { get; }

		Color PressedColor { get; }

		Color DisabledColor { get; }

		Color AccentColor { get; }

		Color LinkColor { get; }

		Color ShadowColor { get; }
	}
}

/*
 * Supplies eleven read-only System.Drawing colors, each named for UI parts such as backgrounds,
 * borders, menus, selection, hints and status panels.
 */
using System.Drawing;

namespace QuareTix.Common
{
  public interface IProgrammColors
  {
    Color BackGround { get; }

    Color BordersMainMenuFonts { get; }

    Color HeadersAndDiagram { get; }

    Color RedFont { get; }

    Color BottomPanelsBordersToolBars { get; }

    Color MainMenuForeColor { get; }

    Color Selection { get; }

    Color Hints { get; }

    Color MenuBar { get; }

    Color BorderColor { get; }

    Color StripedTableAndBackgroundStatusPanel { get; }
  }
}

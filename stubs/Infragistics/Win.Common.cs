// Stand-in for the Infragistics WinForms controls (Infragistics.Win and its control namespaces):
// the types and members that QuareTix.Common (GuiConfigurator, UrlHelper) uses, on plain WinForms.
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win
{
    public enum DefaultableBoolean { Default, True, False }

    public enum UIElementBorderStyle { Default, None, Solid, Rounded4, Rounded4Thick }

    public enum UIElementButtonStyle { Office2010Button, FlatBorderless }

    public enum HAlign { Default, Left, Center, Right }

    /// <summary>Font settings of an appearance.</summary>
    public class FontData
    {
        public DefaultableBoolean Bold { get; set; }
        public float SizeInPoints { get; set; }
    }

    /// <summary>Colours and alignment that an Infragistics control draws with.</summary>
    public class Appearance
    {
        public Color BackColor { get; set; }
        public Color BackColor2 { get; set; }
        public Color BorderColor { get; set; }
        public Color BorderColor2 { get; set; }
        public Color ForeColor { get; set; }
        public Color ForeColorDisabled { get; set; }
        public HAlign TextHAlign { get; set; }
        public FontData FontData { get; } = new FontData();
        public GradientStyle BackGradientStyle { get; set; }
        public TextTrimming TextTrimming { get; set; }
        public Alpha ThemedElementAlpha { get; set; }

        /// <summary>names the parts the designer's resources apply to; nothing to do here</summary>
        public string ForceApplyResources { get; set; }

        public string TextHAlignAsString
        {
            get { return TextHAlign.ToString(); }
            set { TextHAlign = (HAlign)System.Enum.Parse(typeof(HAlign), value, true); }
        }
    }
}

namespace Infragistics.Win.UltraWinMaskedEdit
{
    public enum MaskMode { Raw }
}

namespace Infragistics.Win.Misc
{
    public class UltraButton : Control
    {
        public UIElementButtonStyle ButtonStyle { get; set; }
        public Appearance Appearance { get; } = new Appearance();
        public Appearance HotTrackAppearance { get; } = new Appearance();
        public Appearance PressedAppearance { get; } = new Appearance();
    }

    public class UltraLabel : Control
    {
        public Appearance Appearance { get; } = new Appearance();
    }

    public class UltraGroupBox : Control
    {
        public Appearance Appearance { get; } = new Appearance();
    }

    public class UltraPanelClientArea : Panel
    {
    }
}

namespace Infragistics.Win.UltraWinEditors
{
    public class UltraNumericEditor : Control
    {
        public UIElementBorderStyle BorderStyle { get; set; }
        public Appearance Appearance { get; } = new Appearance();
        public DefaultableBoolean UseOsThemes { get; set; }
        public UltraWinMaskedEdit.MaskMode MaskDisplayMode { get; set; }
    }

    public class UltraComboEditor : Control
    {
        public UIElementBorderStyle BorderStyle { get; set; }
        public Appearance Appearance { get; } = new Appearance();
        public DefaultableBoolean UseOsThemes { get; set; }
        public UIElementButtonStyle ButtonStyle { get; set; }
    }

    public class UltraCheckEditor : Control
    {
        public Appearance Appearance { get; } = new Appearance();
    }

    public class UltraPictureBox : Control
    {
        public UIElementBorderStyle BorderStyle { get; set; }
        public Appearance Appearance { get; } = new Appearance();
    }
}

namespace Infragistics.Win.UltraWinTabControl
{
    public enum ViewStyle { Office2007 }

    public class UltraTabControl : Control
    {
        public ViewStyle ViewStyle { get; set; }
        public UIElementButtonStyle TabButtonStyle { get; set; }
        public Appearance Appearance { get; } = new Appearance();
        public Appearance TabHeaderAreaAppearance { get; } = new Appearance();
        public Appearance HotTrackAppearance { get; } = new Appearance();
        public Appearance SelectedTabAppearance { get; } = new Appearance();
        public Appearance ClientAreaAppearance { get; } = new Appearance();
    }

    public class UltraTabPageControl : Control
    {
    }
}

namespace Infragistics.Win.UltraWinChart
{
    public class ChartTitle
    {
        public Font Font { get; set; }
        public Color FontColor { get; set; }
    }

    public class ColorModel
    {
        public Color ColorBegin { get; set; }
        public Color ColorEnd { get; set; }
    }

    public class AxisLabels
    {
        public Font Font { get; set; }
        public Color FontColor { get; set; }
    }

    public class AxisItem
    {
        public AxisLabels Labels { get; } = new AxisLabels();
        public Color LineColor { get; set; }
    }

    public class AxisCollection
    {
        public AxisItem X { get; } = new AxisItem();
        public AxisItem Y { get; } = new AxisItem();
    }

    public class UltraChart : Control
    {
        public BorderStyle BorderStyle { get; set; }
        public ChartTitle TitleTop { get; } = new ChartTitle();
        public ChartTitle TitleLeft { get; } = new ChartTitle();
        public ChartTitle TitleBottom { get; } = new ChartTitle();
        public ColorModel ColorModel { get; } = new ColorModel();
        public AxisCollection Axis { get; } = new AxisCollection();
    }
}

namespace Infragistics.Win.UltraWinTree
{
    public enum UltraTreeDisplayStyle { Windows7 }

    public class TreeOverride
    {
        public Appearance SelectedNodeAppearance { get; } = new Appearance();
    }

    public class UltraTree : Control
    {
        public UIElementBorderStyle BorderStyle { get; set; }
        public TreeOverride Override { get; } = new TreeOverride();
        public UltraTreeDisplayStyle DisplayStyle { get; set; }
    }
}

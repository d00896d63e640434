/*
 * Holds one shared set of chart theme values: named colors, ten series colors, three gauge colors,
 * a hover cursor, and pens and brushes. Callers get the single object through GetInstance, fill in
 * colors with the Set methods, then call InitializeStyles to build the brushes and the pens drawn
 * from them. Several public getters return a field whose setter has a different name, so check in
 * the code which setter feeds each getter. Two palette builders return fixed RGB lists shaped by
 * boolean flags and never read the stored colors.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

namespace ChartTheme {
    internal class ChartStyle : Theming.IThemeColors {
  	    
	    /// <summary>
	    /// Stays null until the first GetInstance call; every later call returns the object created
	    /// then, so every caller shares all colors, pens and brushes.
	    /// </summary>
	    static private ChartStyle instance=null;
	    
	    /// <summary>
	    /// Color fields hold Color.Empty, the struct default, until their setters run; the cursor,
	    /// pen and brush fields below start null.
	    /// </summary>
	    Color primaryColor;
	    Color secondaryColor;
	    Color tertiaryColor;
	    Color accentColor;
	    Color highlightColor;
	    Color shadowColor;
	    Color backgroundColor;
	    Color labelColor;
	    Color firstSeriesColor;
	    Color secondSeriesColor;
	    Color thirdSeriesColor;
	    Color fourthSeriesColor;
	    Color fifthSeriesColor;
	    Color sixthSeriesColor;
	    Color seventhSeriesColor;
	    Color eighthSeriesColor;
	    Color ninthSeriesColor;
	    Color tenthSeriesColor;
	    Color gaugeStartColor;
	    Color gaugeEndColor;
	    Color gaugeMidColor;
	    Color outlineColor;
	    Cursor hoverCursor;
	    Pen primaryPen;
	    Pen secondaryPen;
	    Brush primaryBrush;
	    Brush secondaryBrush;
	    Brush tertiaryBrush;
	    Pen accentPen;
        
  	    /// <summary>
  	    /// The null-coalescing assignment means only the first call constructs; no constructor is
  	    /// declared, so no color is set at creation.
  	    /// </summary>
  	    static public ChartStyle GetInstance() {        
            return instance ?? (instance = new ChartStyle());
        }	    
  	    
  	    
  	    public Color ForeColor() {
  	    	return primaryColor;
  	    }

        public void SetPrimaryColor(Color color) {
        	primaryColor = color;
        }

  	    /// <summary>
  	    /// Returns the value from SetSecondaryColor; the accentColor field is read by ShadowColor
  	    /// instead.
  	    /// </summary>
  	    public Color AccentColor() {
  	    	return secondaryColor;
  	    }

        public void SetSecondaryColor(Color color) {
        	secondaryColor = color;
        }

  	    public Color GetTertiaryColor() {
  	    	return tertiaryColor;
  	    }

        public void SetTertiaryColor(Color color) {
        	tertiaryColor = color;
        }

  	    /// <summary>
  	    /// Returns the value from SetAccentColor; the shadowColor field is returned by
  	    /// GetShadowColor.
  	    /// </summary>
  	    public Color ShadowColor() {
  	    	return accentColor;
  	    }

        public void SetAccentColor(Color color) {
        	accentColor = color;
        }

  	    /// <summary>
  	    /// Returns the value from SetHighlightColor.
  	    /// </summary>
  	    public Color BorderColor() {
  	    	return highlightColor;
  	    }

        public void SetHighlightColor(Color color) {
        	highlightColor = color;
        }

  	    public Color GetShadowColor() {
  	    	return shadowColor;
  	    }

        public void SetShadowColor(Color color) {
        	shadowColor = color;
        }

  	    public Color BackColor() {
  	    	return backgroundColor;
  	    }

        public void SetBackgroundColor(Color color) {
        	backgroundColor = color;
        }

  	    /// <summary>
  	    /// Returns the value from SetLabelColor.
  	    /// </summary>
  	    public Color PressedColor() {
  	    	return labelColor;
  	    }

        public void SetLabelColor(Color color) {
        	labelColor = color;
        }

  	    public Color GetFirstSeriesColor() {
  	    	return firstSeriesColor;
  	    }

        public void SetFirstSeriesColor(Color color) {
        	firstSeriesColor = color;
        }

  	    /// <summary>
  	    /// Returns the value from SetSecondSeriesColor.
  	    /// </summary>
  	    public Color HeaderColor() {
  	    	return secondSeriesColor;
  	    }

        public void SetSecondSeriesColor(Color color) {
        	secondSeriesColor = color;
        }

  	    public Color GetThirdSeriesColor() {
  	    	return thirdSeriesColor;
  	    }

        public void SetThirdSeriesColor(Color color) {
        	thirdSeriesColor = color;
        }

  	    public Color GetFourthSeriesColor() {
  	    	return fourthSeriesColor;
  	    }

        public void SetFourthSeriesColor(Color color) {
        	fourthSeriesColor = color;
        }

  	    public Color GetFifthSeriesColor() {
  	    	return fifthSeriesColor;
  	    }

        public void SetFifthSeriesColor(Color color) {
        	fifthSeriesColor = color;
        }

  	    public Color GetSixthSeriesColor() {
  	    	return sixthSeriesColor;
  	    }

        public void SetSixthSeriesColor(Color color) {
        	sixthSeriesColor = color;
        }

  	    /// <summary>
  	    /// DisabledColor, ButtonColor, HoverColor and LinkColor return the seventh, eighth, ninth
  	    /// and tenth series colors in that order.
  	    /// </summary>
  	    public Color DisabledColor() {
  	    	return seventhSeriesColor;
  	    }

        public void SetSeventhSeriesColor(Color color) {
        	seventhSeriesColor = color;
        }

  	    public Color ButtonColor() {
  	    	return eighthSeriesColor;
  	    }

        public void SetEighthSeriesColor(Color color) {
        	eighthSeriesColor = color;
        }

  	    public Color HoverColor() {
  	    	return ninthSeriesColor;
  	    }

        public void SetNinthSeriesColor(Color color) {
        	ninthSeriesColor = color;
        }

  	    public Color LinkColor() {
  	    	return tenthSeriesColor;
  	    }

        public void SetTenthSeriesColor(Color color) {
        	tenthSeriesColor = color;
        }

  	    public Color GetGaugeStartColor() {
  	    	return gaugeStartColor;
  	    }

        public void SetGaugeStartColor(Color color) {
        	gaugeStartColor = color;
        }

  	    public Color GetGaugeEndColor() {
  	    	return gaugeEndColor;
  	    }

        public void SetGaugeEndColor(Color color) {
        	gaugeEndColor = color;
        }

  	    public Color GetGaugeMidColor() {
  	    	return gaugeMidColor;
  	    }

        public void SetGaugeMidColor(Color color) {
        	gaugeMidColor = color;
        }

  	    public Color GetOutlineColor() {
  	    	return outlineColor;
  	    }

        public void SetOutlineColor(Color color) {
        	outlineColor = color;
        }

        /// <summary>
        /// Builds the list in a fixed order and adds entries only when their flags are set.
        /// (255,200,0) and (91,155,213) are always present, so the result holds 2 to 10 colors. The
        /// second entry needs both o and s, and f only matters when c is true. Example: c=true,
        /// f=false, o=true, s=false gives (255,200,0), (165,165,165), (120,120,120), (120,188,250),
        /// (91,155,213), (242,94,15), six colors.
        /// </summary>
        public Color[] BuildChartPalette(bool c, bool f, bool o, bool s) {
            List<Color> colors = new List<Color>();

            colors.Add(Color.FromArgb(255, 200, 0));
            if (o && s) {
                colors.Add(Color.FromArgb(255, 162, 0));
            }
            if (c) {
                colors.Add(Color.FromArgb(165, 165, 165));
                colors.Add(Color.FromArgb(120, 120, 120));
                if (f) {
                    colors.Add(Color.FromArgb(112, 183,  71));
                    colors.Add(Color.FromArgb( 90, 143,  51));
                    colors.Add(Color.FromArgb( 63,  99,  37));
                }
                colors.Add(Color.FromArgb(120, 188, 250));
            }
            colors.Add(Color.FromArgb( 91, 155, 213));
            if (o) {
                colors.Add(Color.FromArgb(242,  94,  15));
            }

            return colors.ToArray();
        }

        /// <summary>
        /// Returns five colors, or six when c is true, with (237,125,49) placed before the final
        /// (120,120,120); no stored field is read.
        /// </summary>
        public Color[] BuildLegendPalette(bool c) {
            List<Color> colors = new List<Color>();

            colors.Add(Color.FromArgb(255, 200, 000));
            colors.Add(Color.FromArgb(165, 165, 165));
            colors.Add(Color.FromArgb( 91, 155, 213));
            colors.Add(Color.FromArgb(112, 173,  71));
            if (c) {
                colors.Add(Color.FromArgb(237, 125,  49));
            }
            colors.Add(Color.FromArgb(120, 120, 120));

            return colors.ToArray();
        }

  	    /// <summary>
  	    /// Orders the result start, mid, end, so index 1 holds the mid color even though the fields
  	    /// are declared start, end, mid.
  	    /// </summary>
  	    public Color[] GetGaugeColors() {
            return new[] {
                GetGaugeStartColor(),
                GetGaugeMidColor(),
                GetGaugeEndColor()
            };
        }

  	    public Cursor GetHoverCursor() {
  	    	return hoverCursor;
  	    }

        void SetHoverCursor(Cursor cursor) {
        	hoverCursor = cursor;
        }

  	    public Pen GetPrimaryPen() {
  	    	return primaryPen;
  	    }

        public void SetPrimaryPen(Pen pen) {
        	primaryPen = pen;
        }

  	    public Pen GetSecondaryPen() {
  	    	return secondaryPen;
  	    }

        public void SetSecondaryPen(Pen pen) {
        	secondaryPen = pen;
        }

  	    public Brush GetPrimaryBrush() {
  	    	return primaryBrush;
  	    }

        public void SetPrimaryBrush(Brush brush) {
        	primaryBrush = brush;
        }

  	    public Brush GetSecondaryBrush() {
  	    	return secondaryBrush;
  	    }

        public void SetSecondaryBrush(Brush brush) {
        	secondaryBrush = brush;
        }

  	    public Brush GetTertiaryBrush() {
  	    	return tertiaryBrush;
  	    }

        public void SetTertiaryBrush(Brush brush) {
        	tertiaryBrush = brush;
        }

  	    public Pen GetAccentPen() {
  	    	return accentPen;
  	    }

        public void SetAccentPen(Pen pen) {
        	accentPen = pen;
        }

  	    /// <summary>
  	    /// Reads the first, fourth and sixth series colors, so those setters must run first; if it
  	    /// is called earlier, the brushes are built from Color.Empty. Each call creates new brushes
  	    /// and pens and replaces the stored references.
  	    /// </summary>
  	    public void InitializeStyles() {
            SetPrimaryBrush(new SolidBrush   (GetFirstSeriesColor()));
            // The pen takes its color from the brush stored on the line above, so the brush setter
            // must come first; the Pen(Brush) constructor gives a width of 1.
            SetPrimaryPen  (new Pen          (GetPrimaryBrush()));

            SetSecondaryBrush(new SolidBrush (GetFourthSeriesColor()));
            SetSecondaryPen  (new Pen        (GetSecondaryBrush()));

            SetTertiaryBrush(new SolidBrush  (GetSixthSeriesColor()));
            // The accent pen is built from the tertiary brush, so it draws in the sixth series
            // color.
            SetAccentPen    (new Pen         (GetTertiaryBrush()));
        }
    }
}

using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

namespace ChartTheme {
    internal class ChartStyle : Theming.IThemeColors {
  	    
	    static private ChartStyle instance=null;
	    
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
        
  	    static public ChartStyle GetInstance() {        
            return instance ?? (instance = new ChartStyle());
        }	    
  	    
  	    
  	    public Color ForeColor() {
  	    	return primaryColor;
  	    }

        public void SetPrimaryColor(Color c) {
        	primaryColor = c;
        }

  	    public Color AccentColor() {
  	    	return secondaryColor;
  	    }

        public void SetSecondaryColor(Color c) {
        	secondaryColor = c;
        }

  	    public Color GetTertiaryColor() {
  	    	return tertiaryColor;
  	    }

        public void SetTertiaryColor(Color c) {
        	tertiaryColor = c;
        }

  	    public Color ShadowColor() {
  	    	return accentColor;
  	    }

        public void SetAccentColor(Color c) {
        	accentColor = c;
        }

  	    public Color BorderColor() {
  	    	return highlightColor;
  	    }

        public void SetHighlightColor(Color c) {
        	highlightColor = c;
        }

  	    public Color GetShadowColor() {
  	    	return shadowColor;
  	    }

        public void SetShadowColor(Color c) {
        	shadowColor = c;
        }

  	    public Color BackColor() {
  	    	return backgroundColor;
  	    }

        public void SetBackgroundColor(Color c) {
        	backgroundColor = c;
        }

  	    public Color PressedColor() {
  	    	return labelColor;
  	    }

        public void SetLabelColor(Color c) {
        	labelColor = c;
        }

  	    public Color GetFirstSeriesColor() {
  	    	return firstSeriesColor;
  	    }

        public void SetFirstSeriesColor(Color c) {
        	firstSeriesColor = c;
        }

  	    public Color HeaderColor() {
  	    	return secondSeriesColor;
  	    }

        public void SetSecondSeriesColor(Color c) {
        	secondSeriesColor = c;
        }

  	    public Color GetThirdSeriesColor() {
  	    	return thirdSeriesColor;
  	    }

        public void SetThirdSeriesColor(Color c) {
        	thirdSeriesColor = c;
        }

  	    public Color GetFourthSeriesColor() {
  	    	return fourthSeriesColor;
  	    }

        public void SetFourthSeriesColor(Color c) {
        	fourthSeriesColor = c;
        }

  	    public Color GetFifthSeriesColor() {
  	    	return fifthSeriesColor;
  	    }

        public void SetFifthSeriesColor(Color c) {
        	fifthSeriesColor = c;
        }

  	    public Color GetSixthSeriesColor() {
  	    	return sixthSeriesColor;
  	    }

        public void SetSixthSeriesColor(Color c) {
        	sixthSeriesColor = c;
        }

  	    public Color DisabledColor() {
  	    	return seventhSeriesColor;
  	    }

        public void SetSeventhSeriesColor(Color c) {
        	seventhSeriesColor = c;
        }

  	    public Color ButtonColor() {
  	    	return eighthSeriesColor;
  	    }

        public void SetEighthSeriesColor(Color c) {
        	eighthSeriesColor = c;
        }

  	    public Color HoverColor() {
  	    	return ninthSeriesColor;
  	    }

        public void SetNinthSeriesColor(Color c) {
        	ninthSeriesColor = c;
        }

  	    public Color LinkColor() {
  	    	return tenthSeriesColor;
  	    }

        public void SetTenthSeriesColor(Color c) {
        	tenthSeriesColor = c;
        }

  	    public Color GetGaugeStartColor() {
  	    	return gaugeStartColor;
  	    }

        public void SetGaugeStartColor(Color c) {
        	gaugeStartColor = c;
        }

  	    public Color GetGaugeEndColor() {
  	    	return gaugeEndColor;
  	    }

        public void SetGaugeEndColor(Color c) {
        	gaugeEndColor = c;
        }

  	    public Color GetGaugeMidColor() {
  	    	return gaugeMidColor;
  	    }

        public void SetGaugeMidColor(Color c) {
        	gaugeMidColor = c;
        }

  	    public Color GetOutlineColor() {
  	    	return outlineColor;
  	    }

        public void SetOutlineColor(Color c) {
        	outlineColor = c;
        }

        public Color[] BuildChartPalette(bool c, bool f, bool o, bool s) {
            List<Color> t = new List<Color>();

            t.Add(Color.FromArgb(255, 200, 0));
            if (o && s) {
                t.Add(Color.FromArgb(255, 162, 0));
            }
            if (c) {
                t.Add(Color.FromArgb(165, 165, 165));
                t.Add(Color.FromArgb(120, 120, 120));
                if (f) {
                    t.Add(Color.FromArgb(112, 183,  71));
                    t.Add(Color.FromArgb( 90, 143,  51));
                    t.Add(Color.FromArgb( 63,  99,  37));
                }
                t.Add(Color.FromArgb(120, 188, 250));
            }
            t.Add(Color.FromArgb( 91, 155, 213));
            if (o) {
                t.Add(Color.FromArgb(242,  94,  15));
            }

            return t.ToArray();
        }

        public Color[] BuildLegendPalette(bool c) {
            List<Color> f = new List<Color>();

            f.Add(Color.FromArgb(255, 200, 000));
            f.Add(Color.FromArgb(165, 165, 165));
            f.Add(Color.FromArgb( 91, 155, 213));
            f.Add(Color.FromArgb(112, 173,  71));
            if (c) {
                f.Add(Color.FromArgb(237, 125,  49));
            }
            f.Add(Color.FromArgb(120, 120, 120));

            return f.ToArray();
        }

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

        void SetHoverCursor(Cursor c) {
        	hoverCursor = c;
        }

  	    public Pen GetPrimaryPen() {
  	    	return primaryPen;
  	    }

        public void SetPrimaryPen(Pen c) {
        	primaryPen = c;
        }

  	    public Pen GetSecondaryPen() {
  	    	return secondaryPen;
  	    }

        public void SetSecondaryPen(Pen c) {
        	secondaryPen = c;
        }

  	    public Brush GetPrimaryBrush() {
  	    	return primaryBrush;
  	    }

        public void SetPrimaryBrush(Brush c) {
        	primaryBrush = c;
        }

  	    public Brush GetSecondaryBrush() {
  	    	return secondaryBrush;
  	    }

        public void SetSecondaryBrush(Brush c) {
        	secondaryBrush = c;
        }

  	    public Brush GetTertiaryBrush() {
  	    	return tertiaryBrush;
  	    }

        public void SetTertiaryBrush(Brush c) {
        	tertiaryBrush = c;
        }

  	    public Pen GetAccentPen() {
  	    	return accentPen;
  	    }

        public void SetAccentPen(Pen c) {
        	accentPen = c;
        }

  	    public void InitializeStyles() {
            SetPrimaryBrush(new SolidBrush   (GetFirstSeriesColor()));
            SetPrimaryPen  (new Pen          (GetPrimaryBrush()));

            SetSecondaryBrush(new SolidBrush (GetFourthSeriesColor()));
            SetSecondaryPen  (new Pen        (GetSecondaryBrush()));

            SetTertiaryBrush(new SolidBrush  (GetSixthSeriesColor()));
            SetAccentPen    (new Pen         (GetTertiaryBrush()));
        }
    }
}

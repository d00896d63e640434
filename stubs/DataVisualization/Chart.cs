// Stand-in for the WinForms chart control (System.Windows.Forms.DataVisualization.Charting), whose Mono
// build throws NotImplementedException: the members the database check calls. It draws the first
// series as a doughnut (or pie) with its point labels as the legend; other chart types are not drawn.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public enum SeriesChartType { Point, Line, Bar, Column, Pie, Doughnut }

    public enum ChartColorPalette { None, Bright, Grayscale, Excel, Light, Pastel, EarthTones, SemiTransparent, Berry, Chocolate, Fire, SeaGreen, BrightPastel }

    public class ChartArea { public string Name { get; set; } }

    public class Legend
    {
        public string Name { get; set; }
        public bool Enabled { get; set; } = true;
    }

    public class Title
    {
        public Title(string text) { Text = text; }
        public string Text { get; set; }
    }

    public class TitleCollection : Collection<Title>
    {
        public Title Add(string text)
        {
            var title = new Title(text);
            Add(title);
            return title;
        }
    }

    public class DataPoint
    {
        public object XValue { get; set; }
        public double YValue { get; set; }
    }

    public class DataPointCollection : Collection<DataPoint>
    {
        /// <summary>One point per x value, its y taken from the first y list at the same place.</summary>
        public void DataBindXY(IEnumerable xValues, params IEnumerable[] yValues)
        {
            Clear();
            var ys = yValues.Length > 0 ? yValues[0].Cast<object>().ToList() : new List<object>();
            int i = 0;
            foreach (var x in xValues)
            {
                Add(new DataPoint { XValue = x, YValue = i < ys.Count ? Convert.ToDouble(ys[i]) : 0 });
                i++;
            }
        }
    }

    public class Series
    {
        public string Name { get; set; }
        public string ChartArea { get; set; }
        public string Legend { get; set; }
        public SeriesChartType ChartType { get; set; } = SeriesChartType.Column;
        public DataPointCollection Points { get; } = new DataPointCollection();
    }

    public class Chart : Control, ISupportInitialize
    {
        private static readonly Dictionary<ChartColorPalette, Color[]> Palettes = new Dictionary<ChartColorPalette, Color[]>
        {
            { ChartColorPalette.Berry, new[] { Color.BlueViolet, Color.MediumOrchid, Color.RoyalBlue, Color.MediumVioletRed, Color.Blue, Color.Purple } },
            { ChartColorPalette.SeaGreen, new[] { Color.SeaGreen, Color.MediumAquamarine, Color.SteelBlue, Color.DarkCyan, Color.CadetBlue, Color.MediumSeaGreen } },
        };

        public Chart()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
        }

        public Collection<ChartArea> ChartAreas { get; } = new Collection<ChartArea>();
        public Collection<Legend> Legends { get; } = new Collection<Legend>();
        public Collection<Series> Series { get; } = new Collection<Series>();
        public TitleCollection Titles { get; } = new TitleCollection();
        public ChartColorPalette Palette { get; set; } = ChartColorPalette.BrightPastel;

        public void BeginInit() { }
        public void EndInit() { Invalidate(); }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var g = e.Graphics;
            int top = 0;
            foreach (var title in Titles)
            {
                g.DrawString(title.Text, Font, Brushes.Black, 0, top);
                top += Font.Height + 2;
            }
            var series = Series.FirstOrDefault();
            if (series == null || series.Points.Count == 0 || (series.ChartType != SeriesChartType.Doughnut && series.ChartType != SeriesChartType.Pie))
                return;
            var colors = Palettes.TryGetValue(Palette, out var p) ? p : Palettes[ChartColorPalette.SeaGreen];
            double sum = series.Points.Sum(pt => Math.Max(0, pt.YValue));
            int size = Math.Max(10, Math.Min(Height - top, Width / 2) - 10);
            var box = new Rectangle(5, top + 5, size, size);
            float start = -90;
            for (int i = 0; i < series.Points.Count; i++)
            {
                var point = series.Points[i];
                float sweep = sum > 0 ? (float)(360 * Math.Max(0, point.YValue) / sum) : 0;
                using (var brush = new SolidBrush(colors[i % colors.Length]))
                {
                    g.FillPie(brush, box, start, sweep);
                    if (Legends.Any(l => l.Enabled))
                    {
                        int y = top + 10 + i * (Font.Height + 4);
                        g.FillRectangle(brush, box.Right + 15, y, Font.Height, Font.Height);
                        g.DrawString(Convert.ToString(point.XValue), Font, Brushes.Black, box.Right + 20 + Font.Height, y);
                    }
                }
                start += sweep;
            }
            if (series.ChartType == SeriesChartType.Doughnut)
            {
                var hole = Rectangle.Inflate(box, -size / 4, -size / 4);
                using (var brush = new SolidBrush(Parent?.BackColor ?? SystemColors.Control))
                    g.FillEllipse(brush, hole);
            }
        }
    }
}

// Stand-in for GMap.NET (GMap.NET.Core and GMap.NET.WindowsForms), written from the map views that use it:
// a map control that draws its overlays' markers on a blank Web-Mercator map (latitude/longitude lines, no
// tiles, nothing fetched), fits a rectangle or the markers into view, converts a click back to latitude and
// longitude, raises OnMarkerClick for a left click on a marker, pans by dragging and zooms with the wheel.
// The map providers are names only.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using GMap.NET.MapProviders;

namespace GMap.NET
{
    public struct PointLatLng
    {
        public PointLatLng(double lat, double lng)
        {
            Lat = lat;
            Lng = lng;
        }

        public double Lat { get; }
        public double Lng { get; }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{{Lat={0}, Lng={1}}}", Lat, Lng);
    }

    /// <summary>a rectangle anchored at its north-west corner (Lat, Lng), WidthLng degrees east and HeightLat degrees south</summary>
    public struct RectLatLng
    {
        public RectLatLng(double lat, double lng, double widthLng, double heightLat)
        {
            Lat = lat;
            Lng = lng;
            WidthLng = widthLng;
            HeightLat = heightLat;
        }

        public double Lat { get; }
        public double Lng { get; }
        public double WidthLng { get; }
        public double HeightLat { get; }
    }

    public enum AccessMode { ServerOnly }

    public enum MouseWheelZoomType { MousePositionAndCenter }

    /// <summary>the tile cache settings; there are no tiles to cache</summary>
    public class GMaps
    {
        public static GMaps Instance { get; } = new GMaps();

        public AccessMode Mode { get; set; }
    }
}

namespace GMap.NET.MapProviders
{
    /// <summary>a named map source; the blank map is the same for each</summary>
    public abstract class GMapProvider
    {
        public static IWebProxy WebProxy { get; set; }
        public static string UserAgent { get; set; }

        public abstract string Name { get; }

        public override string ToString() => Name;
    }

    public sealed class OpenStreetMapProvider : GMapProvider
    {
        public static readonly OpenStreetMapProvider Instance = new OpenStreetMapProvider();
        public override string Name => "OpenStreetMap";
    }

    public sealed class BingMapProvider : GMapProvider
    {
        public static readonly BingMapProvider Instance = new BingMapProvider();
        public string ClientKey { get; set; }
        public override string Name => "BingMap";
    }

    public sealed class BingSatelliteMapProvider : GMapProvider
    {
        public static readonly BingSatelliteMapProvider Instance = new BingSatelliteMapProvider();
        public string ClientKey { get; set; }
        public override string Name => "BingSatelliteMap";
    }

    public sealed class GoogleMapProvider : GMapProvider
    {
        public static readonly GoogleMapProvider Instance = new GoogleMapProvider();
        public override string Name => "GoogleMap";
    }

    public sealed class GoogleSatelliteMapProvider : GMapProvider
    {
        public static readonly GoogleSatelliteMapProvider Instance = new GoogleSatelliteMapProvider();
        public override string Name => "GoogleSatelliteMap";
    }

    public sealed class GoogleHybridMapProvider : GMapProvider
    {
        public static readonly GoogleHybridMapProvider Instance = new GoogleHybridMapProvider();
        public override string Name => "GoogleHybridMap";
    }
}

namespace GMap.NET.WindowsForms
{
    public enum HelperLineOptions { DontShow, DontShowHelperLines }

    public enum ScaleModes { Integer }

    public delegate void MarkerClick(GMapMarker item, MouseEventArgs e);

    public delegate void MapTypeChanged(GMapProvider type);

    public delegate void TileLoadComplete(long elapsedMilliseconds);

    /// <summary>a point on the map, drawn by the control</summary>
    public abstract class GMapMarker
    {
        protected GMapMarker(PointLatLng position)
        {
            Position = position;
        }

        public PointLatLng Position { get; set; }
        public object Tag { get; set; }
        public string ToolTipText { get; set; }

        /// <summary>the area the marker covers when its position is drawn at <paramref name="local"/></summary>
        internal abstract Rectangle Area(Point local);

        internal abstract void Draw(Graphics g, Point local);
    }

    /// <summary>a named layer of markers; a change of its markers repaints the map</summary>
    public class GMapOverlay
    {
        public GMapOverlay(string id)
        {
            Id = id;
            Markers.CollectionChanged += (s, e) => Control?.Repaint();
        }

        public string Id { get; }
        public ObservableCollection<GMapMarker> Markers { get; } = new ObservableCollection<GMapMarker>();

        public void Clear() => Markers.Clear();

        internal GMapControl Control { get; set; }
    }

    /// <summary>the map: a blank Web-Mercator plane of 256·2^Zoom pixels around its centre, with the overlays' markers</summary>
    public class GMapControl : UserControl
    {
        private const double MaxLat = 85.05112878;
        private readonly ToolTip _toolTip = new ToolTip();
        private PointLatLng _center = new PointLatLng(0, 0);
        private double _zoom;
        private RectLatLng? _fitRect;
        private GMapProvider _provider;
        private Point _dragStart;
        private PointF _dragCenter;
        private bool _dragging;
        private bool _loadPending;
        private GMapMarker _hover;

        public GMapControl()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            Overlays.CollectionChanged += (s, e) =>
            {
                foreach (var overlay in Overlays) overlay.Control = this;
                Repaint();
            };
        }

        public ObservableCollection<GMapOverlay> Overlays { get; } = new ObservableCollection<GMapOverlay>();

        public GMapProvider MapProvider
        {
            get => _provider;
            set
            {
                if (value == _provider) return;
                _provider = value;
                Invalidate();
                OnMapTypeChanged?.Invoke(value);
            }
        }

        public int MinZoom { get; set; }
        public int MaxZoom { get; set; } = 17;

        /// <summary>the zoom level, kept between MinZoom and MaxZoom</summary>
        public double Zoom
        {
            get => _zoom;
            set
            {
                var zoom = MinZoom <= MaxZoom ? Math.Max(MinZoom, Math.Min(MaxZoom, value)) : value;
                _fitRect = null;
                SetView(_center, zoom);
            }
        }

        public bool ShowCenter { get; set; } = true;
        public MouseButtons DragButton { get; set; } = MouseButtons.Right;
        public float Bearing { get; set; }
        public bool CanDragMap { get; set; } = true;
        public Color EmptyTileColor { get; set; } = Color.Navy;
        public bool GrayScaleMode { get; set; }
        public HelperLineOptions HelperLineOption { get; set; }
        public int LevelsKeepInMemmory { get; set; }
        public bool MarkersEnabled { get; set; } = true;
        public MouseWheelZoomType MouseWheelZoomType { get; set; }
        public bool NegativeMode { get; set; }
        public bool PolygonsEnabled { get; set; } = true;
        public int RetryLoadTile { get; set; }
        public bool RoutesEnabled { get; set; } = true;
        public ScaleModes ScaleMode { get; set; }
        public Color SelectedAreaFillColor { get; set; }
        public bool ShowTileGridLines { get; set; }

        public event MarkerClick OnMarkerClick;

        public event MapTypeChanged OnMapTypeChanged;

        /// <summary>raised once the (blank) map of a new view is drawn</summary>
        public event TileLoadComplete OnTileLoadComplete;

        /// <summary>the latitude and longitude at a point of the control</summary>
        public PointLatLng FromLocalToLatLng(int x, int y)
        {
            var c = ToPixel(_center, _zoom);
            return FromPixel(c.X + x - Width / 2.0, c.Y + y - Height / 2.0, _zoom);
        }

        /// <summary>centres the rectangle and takes the largest zoom that shows all of it</summary>
        public bool SetZoomToFitRect(RectLatLng rect)
        {
            var north = rect.Lat;
            var south = rect.Lat - rect.HeightLat;
            var west = rect.Lng;
            var east = rect.Lng + rect.WidthLng;
            var zoom = (double)Math.Min(MinZoom, MaxZoom);
            for (var z = MaxZoom; z >= MinZoom; z--)
            {
                var nw = ToPixel(new PointLatLng(north, west), z);
                var se = ToPixel(new PointLatLng(south, east), z);
                if (se.X - nw.X <= Width && se.Y - nw.Y <= Height)
                {
                    zoom = z;
                    break;
                }
            }
            var a = ToPixel(new PointLatLng(north, west), zoom);
            var b = ToPixel(new PointLatLng(south, east), zoom);
            SetView(FromPixel((a.X + b.X) / 2, (a.Y + b.Y) / 2, zoom), zoom);
            _fitRect = rect;
            return true;
        }

        /// <summary>fits the markers of the overlay with that id into view; false when it has none</summary>
        public bool ZoomAndCenterMarkers(string overlayId)
        {
            var markers = Overlays.Where(o => overlayId == null || o.Id == overlayId).SelectMany(o => o.Markers).ToList();
            if (markers.Count == 0) return false;
            var north = markers.Max(m => m.Position.Lat);
            var south = markers.Min(m => m.Position.Lat);
            var west = markers.Min(m => m.Position.Lng);
            var east = markers.Max(m => m.Position.Lng);
            return SetZoomToFitRect(new RectLatLng(north, west, east - west, north - south));
        }

        internal void Repaint()
        {
            if (IsDisposed) return;
            if (InvokeRequired)
            {
                if (IsHandleCreated) BeginInvoke((Action)Invalidate);
                return;
            }
            Invalidate();
        }

        private void SetView(PointLatLng center, double zoom)
        {
            var changed = zoom != _zoom || !center.Equals(_center);
            _center = new PointLatLng(Math.Max(-MaxLat, Math.Min(MaxLat, center.Lat)), center.Lng);
            _zoom = zoom;
            if (!changed) return;
            Invalidate();
            if (_loadPending || !IsHandleCreated) return;
            _loadPending = true;
            BeginInvoke((Action)(() =>
            {
                _loadPending = false;
                OnTileLoadComplete?.Invoke(0);
            }));
        }

        private static PointF ToPixel(PointLatLng p, double zoom)
        {
            var size = 256 * Math.Pow(2, zoom);
            var lat = Math.Max(-MaxLat, Math.Min(MaxLat, p.Lat)) * Math.PI / 180;
            var x = (p.Lng + 180) / 360 * size;
            var y = (0.5 - Math.Log(Math.Tan(Math.PI / 4 + lat / 2)) / (2 * Math.PI)) * size;
            return new PointF((float)x, (float)y);
        }

        private static PointLatLng FromPixel(double x, double y, double zoom)
        {
            var size = 256 * Math.Pow(2, zoom);
            var lng = x / size * 360 - 180;
            var lat = (2 * Math.Atan(Math.Exp((0.5 - y / size) * 2 * Math.PI)) - Math.PI / 2) * 180 / Math.PI;
            return new PointLatLng(lat, lng);
        }

        private Point ToLocal(PointLatLng p)
        {
            var c = ToPixel(_center, _zoom);
            var q = ToPixel(p, _zoom);
            return new Point((int)Math.Round(q.X - c.X + Width / 2.0), (int)Math.Round(q.Y - c.Y + Height / 2.0));
        }

        private GMapMarker MarkerAt(Point point)
        {
            if (!MarkersEnabled) return null;
            return Overlays.SelectMany(o => o.Markers).Reverse().FirstOrDefault(m => m.Area(ToLocal(m.Position)).Contains(point));
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            BeginInvoke((Action)(() => OnTileLoadComplete?.Invoke(0)));
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (_fitRect.HasValue && Width > 0 && Height > 0) SetZoomToFitRect(_fitRect.Value);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            g.Clear(Color.FromArgb(232, 238, 243));
            g.SmoothingMode = SmoothingMode.AntiAlias;
            DrawGraticule(g);
            if (MarkersEnabled)
            {
                foreach (var marker in Overlays.SelectMany(o => o.Markers).ToList())
                    marker.Draw(g, ToLocal(marker.Position));
            }
            if (ShowCenter)
            {
                using (var pen = new Pen(Color.Red))
                {
                    g.DrawLine(pen, Width / 2 - 5, Height / 2, Width / 2 + 5, Height / 2);
                    g.DrawLine(pen, Width / 2, Height / 2 - 5, Width / 2, Height / 2 + 5);
                }
            }
            var caption = (MapProvider?.Name ?? "map") + ": no tiles";
            using (var font = new Font(Font.FontFamily, 7.5f))
            {
                var size = g.MeasureString(caption, font);
                g.DrawString(caption, font, Brushes.Gray, Width - size.Width - 4, Height - size.Height - 2);
            }
            base.OnPaint(e);
        }

        /// <summary>lines of latitude and longitude, about a hundred pixels apart, with their degrees</summary>
        private void DrawGraticule(Graphics g)
        {
            var nw = FromLocalToLatLng(0, 0);
            var se = FromLocalToLatLng(Width, Height);
            var degreesPerPixel = Math.Max(1e-9, (se.Lng - nw.Lng) / Math.Max(1, Width));
            var steps = new[] { 30, 10, 5, 2, 1, 0.5, 0.2, 0.1, 0.05, 0.02, 0.01, 0.005, 0.002, 0.001 };
            var step = steps.LastOrDefault(s => s / degreesPerPixel >= 90);
            if (step == 0) step = steps[0];
            using (var pen = new Pen(Color.FromArgb(200, 208, 216)))
            using (var font = new Font(Font.FontFamily, 7f))
            {
                for (var lng = Math.Ceiling(Math.Max(-180, nw.Lng) / step) * step; lng <= Math.Min(180, se.Lng); lng += step)
                {
                    var x = ToLocal(new PointLatLng(0, lng)).X;
                    g.DrawLine(pen, x, 0, x, Height);
                    g.DrawString(lng.ToString("0.###°", CultureInfo.InvariantCulture), font, Brushes.DarkGray, x + 2, 2);
                }
                for (var lat = Math.Ceiling(Math.Max(-MaxLat, se.Lat) / step) * step; lat <= Math.Min(MaxLat, nw.Lat); lat += step)
                {
                    var y = ToLocal(new PointLatLng(lat, _center.Lng)).Y;
                    g.DrawLine(pen, 0, y, Width, y);
                    g.DrawString(lat.ToString("0.###°", CultureInfo.InvariantCulture), font, Brushes.DarkGray, 2, y + 1);
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            _dragStart = e.Location;
            _dragCenter = ToPixel(_center, _zoom);
            _dragging = false;
            if (!Focused) Focus();
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (CanDragMap && e.Button == DragButton && e.Button != MouseButtons.None)
            {
                var dx = e.X - _dragStart.X;
                var dy = e.Y - _dragStart.Y;
                if (_dragging || Math.Abs(dx) + Math.Abs(dy) > 3)
                {
                    _dragging = true;
                    _fitRect = null;
                    SetView(FromPixel(_dragCenter.X - dx, _dragCenter.Y - dy, _zoom), _zoom);
                }
            }
            else
            {
                var marker = MarkerAt(e.Location);
                if (marker != _hover)
                {
                    _hover = marker;
                    _toolTip.SetToolTip(this, marker?.ToolTipText);
                }
            }
            base.OnMouseMove(e);
        }

        /// <summary>a left click on a marker raises OnMarkerClick (before MouseClick)</summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            if (!_dragging && e.Button == MouseButtons.Left)
            {
                var marker = MarkerAt(e.Location);
                if (marker != null) OnMarkerClick?.Invoke(marker, e);
            }
            base.OnMouseClick(e);
        }

        /// <summary>the wheel zooms in or out by one level around the mouse position</summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            var at = FromLocalToLatLng(e.X, e.Y);
            _fitRect = null;
            var zoom = Math.Max(MinZoom, Math.Min(MaxZoom, _zoom + Math.Sign(e.Delta)));
            SetView(at, zoom);
            base.OnMouseWheel(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) _toolTip.Dispose();
            base.Dispose(disposing);
        }
    }
}

namespace GMap.NET.WindowsForms.Markers
{
    public enum GMarkerGoogleType { green, red, red_small, yellow, blue }

    /// <summary>a coloured pin whose tip stands on the position (red_small: a smaller one)</summary>
    public class GMarkerGoogle : GMapMarker
    {
        public GMarkerGoogle(PointLatLng position, GMarkerGoogleType type) : base(position)
        {
            Type = type;
        }

        public GMarkerGoogleType Type { get; }

        private int Radius => Type == GMarkerGoogleType.red_small ? 4 : 7;

        internal override Rectangle Area(Point local)
        {
            var r = Radius;
            return new Rectangle(local.X - r - 1, local.Y - 3 * r - 1, 2 * r + 3, 3 * r + 3);
        }

        internal override void Draw(Graphics g, Point local)
        {
            var r = Radius;
            var color = Type == GMarkerGoogleType.green ? Color.LimeGreen
                : Type == GMarkerGoogleType.yellow ? Color.Gold
                : Type == GMarkerGoogleType.blue ? Color.DodgerBlue : Color.Red;
            var head = new RectangleF(local.X - r, local.Y - 3 * r, 2 * r, 2 * r);
            using (var path = new GraphicsPath())
            {
                path.AddArc(head, 150, 240);
                path.AddLine(local.X + r * 0.87f, local.Y - 2 * r + r * 0.5f, local.X, local.Y);
                path.CloseFigure();
                using (var brush = new SolidBrush(color))
                    g.FillPath(brush, path);
                g.DrawPath(Pens.Black, path);
            }
            var dot = r / 2.5f;
            g.FillEllipse(Brushes.Black, local.X - dot, local.Y - 2 * r - dot, 2 * dot, 2 * dot);
        }
    }
}

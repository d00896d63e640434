using System;
using System.Net;
using System.Windows.Forms;
using QuareTix.MeteoSyn.Api;
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.WindowsForms;

namespace QuareTix.MeteoSyn
{
    /// <summary>
    /// GMap Base base
    /// </summary>
    /// <seealso cref="System.Windows.Forms.UserControl" />
    public abstract class GMapBaseBase : UserControl
    {
        /// <summary>
        ///     The objects
        /// </summary>
        internal readonly GMapOverlay objects = new GMapOverlay("objects");

        /// <summary>
        ///     The map
        /// </summary>
        internal GMapControl Map;

        /// <summary>
        /// Handles the mouse double click event
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        protected abstract void MapOnMouseDbClick(object sender, EventArgs e);

        /// <summary>
        /// Handles the mouse click event
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MouseEventArgs" /> instance containing the event data.</param>
        protected abstract void MapOnMouseClick(object sender, MouseEventArgs e);

        /// <summary>
        /// Initializes the map.
        /// </summary>
        internal void InitializeMap()
        {
            // Both Bing providers need the key before any tile is requested.
            BingSatelliteMapProvider.Instance.ClientKey = ConfigObj.BingKey;
            BingMapProvider.Instance.ClientKey = ConfigObj.BingKey;

            // Tiles are fetched through the system proxy with the logged-on user's credentials, so
            // authenticating proxies work.
            IWebProxy webProxy = WebRequest.GetSystemWebProxy();
            webProxy.Credentials = CredentialCache.DefaultCredentials;
            GMapProvider.WebProxy = webProxy;

            // ServerOnly skips the local tile cache, so every tile needs network access.
            GMaps.Instance.Mode = AccessMode.ServerOnly;

            // Bing is the start provider; SetSelectedMap can change it later.
            Map.MapProvider = BingMapProvider.Instance;
            Map.MinZoom = 1;
            Map.MaxZoom = 24;
            // Zoom 17 lies within the 1 to 24 range set just above it.
            Map.Zoom = 17;
            Map.ShowCenter = false;
            Map.DragButton = MouseButtons.Left;
            Map.MouseClick += MapOnMouseClick;
            Map.DoubleClick += MapOnMouseDbClick;
            // The overlay name must stay "objects" because Center looks it up by that name.
            Map.Overlays.Add(objects);
            Map.OnMarkerClick += MainMap_OnMarkerClick;
        }

        /// <summary>
        /// Disposes the map together with the control, when Map was assigned.
        /// </summary>
        /// <param name="disposing">true when called from Dispose rather than the finalizer.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && Map != null)
            {
                Map.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the selected map.
        /// </summary>
        /// <param name="provider">The provider.</param>
        internal void SetSelectedMap(int provider)
        {
            // OpenStreetMap serves both index 0 and any unknown index.
            var mapProvider = OpenStreetMapProvider.Instance;
            switch (provider)
            {
                case 0:
                    SetMapProvider(mapProvider);
                    return;
                case 1:
                    SetMapProvider(BingMapProvider.Instance);
                    return;
                case 2:
                    SetMapProvider(BingSatelliteMapProvider.Instance);
                    return;
                case 3:
                    SetMapProvider(GoogleMapProvider.Instance);
                    return;
                case 4:
                    SetMapProvider(GoogleSatelliteMapProvider.Instance);
                    return;
                case 5:
                    SetMapProvider(GoogleHybridMapProvider.Instance);
                    return;
                default:
                    // Out-of-range indexes, including negatives, fall back to OpenStreetMap.
                    SetMapProvider(mapProvider);
                    return;
            }
        }

        /// <summary>
        /// Removes the marker.
        /// </summary>
        /// <param name="marker">The marker.</param>
        public void RemoveMarker(GMapMarker marker)
        {
            objects.Markers.Remove(marker);
        }

        /// <summary>
        /// Zooms and centers the map on the markers.
        /// </summary>
        public void Center()
        {
            // ZoomAndCenterMarkers uses the overlay's markers, so the view stays unchanged when
            // none are set.
            Map.ZoomAndCenterMarkers("objects");
        }

        /// <summary>
        /// Sets the marker.
        /// </summary>
        /// <param name="marker">The marker.</param>
        public void SetMarker(GMapMarker marker)
        {
            // Markers are not checked for duplicates; adding one twice shows it twice.
            objects.Markers.Add(marker);
        }

        /// <summary>
        /// Sets the bounding.
        /// </summary>
        /// <param name="bounding">The bounding.</param>
        public void SetBounding(RectLatLng bounding)
        {
            Map.SetZoomToFitRect(bounding);
        }

        /// <summary>
        /// Clears the map.
        /// </summary>
        public void ClearMap()
        {
            objects.Markers.Clear();
        }

        /// <summary>
        /// Main the map_ on marker click.
        /// </summary>
        /// <param name="item">The item.</param>
        internal abstract void MainMap_OnMarkerClick(GMapMarker item, MouseEventArgs e);

        /// <summary>
        /// Sets the map provider.
        /// </summary>
        /// <param name="mapProvider">The map provider.</param>
        private void SetMapProvider(GMapProvider mapProvider)
        {
            // A null provider leaves the current one in place.
            if (mapProvider != null)
            {
                Map.MapProvider = mapProvider;
            }
        }
    }
}

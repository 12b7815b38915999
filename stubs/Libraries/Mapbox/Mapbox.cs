// Stand-in for the Mapbox Android SDK (Com.Mapbox.Mapboxsdk.*, Naxam.Mapbox.Geojson): the map keeps its camera, lines and click listeners; nothing is fetched or rendered.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Com.Mapbox.Mapboxsdk.Annotations;
using Com.Mapbox.Mapboxsdk.Camera;
using Com.Mapbox.Mapboxsdk.Geometry;

namespace Com.Mapbox.Mapboxsdk
{
    public partial class Mapbox : Java.Lang.Object
    {
        static Mapbox _Instance;

        Mapbox(string accessToken)
        {
            AccessToken = accessToken;
        }

        public static string AccessToken { get; private set; }

        public static Mapbox GetInstance(Context context, string accessToken)
        {
            AccessToken = accessToken;
            return _Instance ??= new Mapbox(accessToken);
        }
    }
}

namespace Com.Mapbox.Mapboxsdk.Geometry
{
    public partial class LatLng : Java.Lang.Object
    {
        public LatLng(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        /// <summary>
        /// The numbers go through the current culture, so a comma can stand for the decimal point,
        /// which Java's string conversion of a double never gives.
        /// </summary>
        public override string ToString() => "LatLng [latitude=" + Latitude + ", longitude=" + Longitude + "]";
    }

    public partial class LatLngBounds : Java.Lang.Object
    {
        LatLngBounds(double north, double east, double south, double west)
        {
            LatNorth = north;
            LonEast = east;
            LatSouth = south;
            LonWest = west;
        }

        public double LatNorth { get; }

        public double LonEast { get; }

        public double LatSouth { get; }

        public double LonWest { get; }

        public LatLng Center => new LatLng((LatNorth + LatSouth) / 2, (LonEast + LonWest) / 2);

        public partial class Builder : Java.Lang.Object
        {
            readonly List<LatLng> _Points = new List<LatLng>();

            public Builder Includes(IList<LatLng> latLngs)
            {
                _Points.AddRange(latLngs);
                return this;
            }

            public LatLngBounds Build()
            {
                if (_Points.Count < 2)
                {
                    throw new Java.Lang.IllegalStateException("Cannot create a LatLngBounds from " + _Points.Count + " items");
                }
                return new LatLngBounds(_Points.Max(p => p.Latitude), _Points.Max(p => p.Longitude), _Points.Min(p => p.Latitude), _Points.Min(p => p.Longitude));
            }
        }
    }
}

namespace Com.Mapbox.Mapboxsdk.Camera
{
    public partial class CameraPosition : Java.Lang.Object
    {
        public CameraPosition(LatLng target, double zoom)
        {
            Target = target;
            Zoom = zoom;
        }

        public LatLng Target { get; }

        public double Zoom { get; }
    }

    public partial interface ICameraUpdate : IJavaObject
    {
        CameraPosition GetCameraPosition(Maps.MapboxMap mapboxMap);
    }

    public static partial class CameraUpdateFactory
    {
        sealed class Update : Java.Lang.Object, ICameraUpdate
        {
            readonly CameraPosition _Position;

            public Update(CameraPosition position)
            {
                _Position = position;
            }

            public CameraPosition GetCameraPosition(Maps.MapboxMap mapboxMap) => _Position;
        }

        public static ICameraUpdate NewLatLngZoom(LatLng latLng, double zoom) => new Update(new CameraPosition(latLng, zoom));

        // The zoom at which the bounds' larger side spans the map (256-pixel tiles at zoom 0 cover 360 degrees), less the padding.
        public static ICameraUpdate NewLatLngBounds(LatLngBounds bounds, int padding)
        {
            double span = Math.Max(Math.Max(bounds.LatNorth - bounds.LatSouth, bounds.LonEast - bounds.LonWest), 1e-9);
            double zoom = Math.Log(360.0 / span, 2);
            return new Update(new CameraPosition(bounds.Center, Math.Max(0, Math.Min(22, zoom))));
        }
    }
}

namespace Com.Mapbox.Mapboxsdk.Annotations
{
    public partial class PolylineOptions : Java.Lang.Object
    {
        readonly List<LatLng> _Points = new List<LatLng>();

        public IList<LatLng> Points => _Points;

        public int Color { get; private set; } = unchecked((int)0xff000000);

        public float Width { get; private set; } = 1;

        public PolylineOptions Add(params LatLng[] points)
        {
            _Points.AddRange(points);
            return this;
        }

        public PolylineOptions InvokeColor(int color)
        {
            Color = color;
            return this;
        }

        public PolylineOptions InvokeWidth(float width)
        {
            Width = width;
            return this;
        }
    }

    public partial class Polyline : Java.Lang.Object
    {
        internal Polyline(PolylineOptions options)
        {
            Points = options.Points.ToList();
            Color = options.Color;
            Width = options.Width;
        }

        public IList<LatLng> Points { get; }

        public int Color { get; }

        public float Width { get; }
    }
}

namespace Com.Mapbox.Mapboxsdk.Maps
{
    public partial interface IOnMapReadyCallback : IJavaObject
    {
        void OnMapReady(MapboxMap mapboxMap);
    }

    public sealed partial class MapboxMap : Java.Lang.Object
    {
        public partial interface IOnMapClickListener : IJavaObject
        {
            bool OnMapClick(LatLng point);
        }

        readonly List<IOnMapClickListener> _ClickListeners = new List<IOnMapClickListener>();
        readonly List<Polyline> _Polylines = new List<Polyline>();

        internal MapboxMap()
        {
        }

        public CameraPosition CameraPosition { get; private set; } = new CameraPosition(new LatLng(0, 0), 0);

        public IList<Polyline> Polylines => _Polylines;

        public void AddOnMapClickListener(IOnMapClickListener listener) => _ClickListeners.Add(listener);

        public void RemoveOnMapClickListener(IOnMapClickListener listener) => _ClickListeners.Remove(listener);

        public Polyline AddPolyline(PolylineOptions polylineOptions)
        {
            var polyline = new Polyline(polylineOptions);
            _Polylines.Add(polyline);
            return polyline;
        }

        public void MoveCamera(ICameraUpdate update) => CameraPosition = update.GetCameraPosition(this);

        internal void Click()
        {
            foreach (var listener in _ClickListeners.ToArray())
            {
                if (listener.OnMapClick(CameraPosition.Target))
                {
                    return;
                }
            }
        }
    }

    // The map is made in OnCreate; GetMapAsync hands it over on the UI thread, as the SDK does once its style has loaded. A tap clicks the map at the camera's target.
    public partial class MapView : FrameLayout
    {
        MapboxMap _Map;
        bool _Destroyed;
        readonly List<IOnMapReadyCallback> _Waiting = new List<IOnMapReadyCallback>();

        public MapView(Context context) : base(context)
        {
        }

        public MapView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected MapView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// The saved state is ignored here, so a recreated view starts again from the default
        /// camera instead of the one the SDK would restore.
        /// </summary>
        public void OnCreate(Bundle savedInstanceState)
        {
            _Map = new MapboxMap();
            if (_Waiting.Count > 0)
            {
                Post(HandOver);
            }
        }

        public void GetMapAsync(IOnMapReadyCallback callback)
        {
            _Waiting.Add(callback);
            if (_Map != null)
            {
                Post(HandOver);
            }
        }

        void HandOver()
        {
            if (_Destroyed || _Map == null)
            {
                return;
            }
            foreach (var callback in _Waiting.ToArray())
            {
                _Waiting.Remove(callback);
                callback.OnMapReady(_Map);
            }
        }

        /// <summary>
        /// These lifecycle calls do nothing in this stub, while in the SDK they start, resume,
        /// pause and stop the map's rendering.
        /// </summary>
        public void OnStart()
        {
        }

        public void OnResume()
        {
        }

        public void OnPause()
        {
        }

        public void OnStop()
        {
        }

        public void OnLowMemory()
        {
        }

        public void OnDestroy()
        {
            _Destroyed = true;
        }

        /// <summary>
        /// Nothing is stored here, while the SDK saves the map's camera so that OnCreate can
        /// restore it.
        /// </summary>
        public void OnSaveInstanceState(Bundle outState)
        {
        }

        // What the map would show: its camera and lines (each line's points, latitude,longitude).
        public override string ToString()
        {
            if (_Map == null)
            {
                return "map not created";
            }
            var camera = _Map.CameraPosition;
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "camera {0}, zoom {1:0.#}, lines {2}", Point(camera.Target), camera.Zoom,
                string.Join("; ", _Map.Polylines.Select(p => p.Points.Count + " points " + string.Join(" ", p.Points.Select(Point)))));
        }

        static string Point(LatLng point) => string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.#####},{1:0.#####}", point.Latitude, point.Longitude);

        public override bool OnTouchEvent(MotionEvent e)
        {
            if (e.Action == MotionEventActions.Up && Enabled && _Map != null)
            {
                _Map.Click();
            }
            return true;
        }
    }
}

namespace Naxam.Mapbox.Geojson
{
    static partial class NamespaceAnchor
    {
    }
}

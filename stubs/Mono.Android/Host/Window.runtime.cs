// Stand-in for Android.Views.Window (host part): an activity's window, holding its decor view and content.
using Android.Content;
using Android.Widget;

namespace Android.Views
{
    public partial class Window : Java.Lang.Object
    {
        readonly FrameLayout _Decor;

        internal Window(Context context)
        {
            Context = context;
            _Decor = new FrameLayout(context);
        }

        public Context Context { get; }

        public View DecorView => _Decor;

        /// <summary>Replaces the content; attached when the decor view is attached (the activity is shown).</summary>
        public virtual void SetContentView(View view)
        {
            _Decor.RemoveAllViews();
            if (view != null)
            {
                _Decor.AddView(view);
            }
        }

        public virtual View FindViewById(int id) => _Decor.FindViewById(id);
    }
}

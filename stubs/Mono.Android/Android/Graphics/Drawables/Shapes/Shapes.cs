// Stand-in for Android.Graphics.Drawables.Shapes (imported by the app; no member is called).
namespace Android.Graphics.Drawables.Shapes
{
    public abstract partial class Shape : Java.Lang.Object
    {
    }
}

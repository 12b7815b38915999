// Stand-in for Android.Opengl (imported by the app; no member is called).
namespace Android.Opengl
{
    public partial class GLES20 : Java.Lang.Object
    {
    }
}

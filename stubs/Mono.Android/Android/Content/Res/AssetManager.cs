// Stand-in for Android.Content.Res.AssetManager: the app's assets (the app only hands it to Typeface.CreateFromAsset).
namespace Android.Content.Res
{
    public partial class AssetManager : Java.Lang.Object
    {
        internal AssetManager()
        {
        }
    }
}

// Stand-in for Android.Graphics.Drawables.Drawable's tint, which DrawableCompat sets.
using Android.Content.Res;

namespace Android.Graphics.Drawables
{
    public abstract partial class Drawable
    {
        public ColorStateList TintList { get; private set; }

        public virtual void SetTintList(ColorStateList tint) => TintList = tint;
    }
}

/*
 * Hamburger and arrow drawable that, unless BadgeEnabled is false, paints a small filled green
 * circle after the normal icon.
 */
using Android.Content;
using Android.Graphics;
using AndroidX.AppCompat.Graphics.Drawable;

namespace ValneRio.AndroidNative.UI.Activities
{
    public class BadgeDrawerArrowDrawable : DrawerArrowDrawable
    {
        private Paint _BadgePaint;
        public bool BadgeEnabled = true;

        public BadgeDrawerArrowDrawable(Context context) : base(context)
        {
            _BadgePaint = new Paint();
            _BadgePaint.Color = Style.COLOR_GREEN;
            _BadgePaint.AntiAlias = true;
        }

        public override void Draw(Canvas canvas)
        {
            base.Draw(canvas);

            if (!BadgeEnabled)
            {
                return;
            }

            Rect bounds = Bounds;
            // The circle has a 4 dp radius and is centred at x = bounds width + 4 dp and y = −4 dp
            // in canvas coordinates, so it sits past the top-right corner.
            int badgeX = bounds.Width() +
                            Utils.Extensions.dpToPx(4);
            int badgeY = -Utils.Extensions.dpToPx(4);

            canvas.DrawCircle(badgeX, badgeY, Utils.Extensions.dpToPx(4), _BadgePaint);
        }
    }
}

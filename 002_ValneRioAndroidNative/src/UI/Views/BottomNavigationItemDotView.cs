/*
 * A small LinearLayout that inflates its own layout and shows a single dot image, whose drawable
 * is chosen from a dot type passed to Reload. All three constructors lead to the same setup, so
 * the view behaves the same whether it is created in code or from XML.
 */
using Android.Content;
using Android.Widget;
using Java.Lang;
using Android.Util;

namespace ValneRio.AndroidNative.UI.Views
{
    public class BottomNavigationItemDotView : LinearLayout
    {
        private ImageView _ImageView;

        public BottomNavigationItemDotView(Context context) : base(context)
        {
            Initialize(null, 0);
        }

        public BottomNavigationItemDotView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(attrs, 0);
        }

        public BottomNavigationItemDotView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize(attrs, defStyle);
        }

        private void Initialize(IAttributeSet attributeSet, int defStyle)
        {
            Inflate(Context, Resource.Layout.BottomNavigationItemDotView, this);
            // Looked up once after inflation so that Reload can change the image without searching
            // the view tree again.
            _ImageView = FindViewById<ImageView>(Resource.Id.BottomNavigationItemDotView_ImageView);
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
        }

        public void Reload(BottomNavigationItemDotType type)
        {
            // Only Red maps to a drawable. Any other value leaves the image as it was, including
            // the layout's own image before the first Reload.
            switch (type)
            {
                case BottomNavigationItemDotType.Red:
                {
                    _ImageView.SetImageResource(Resource.Drawable.red_dot);
                    break;
                    }
            }
        }
    }
}

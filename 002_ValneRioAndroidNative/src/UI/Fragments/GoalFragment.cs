/*
 * Shows one goal as a card with an icon and an arrow, styled as selected or not from the goal's
 * Selected flag. OnCreateView inflates the layout. OnViewCreated then finds the views, sets the
 * icon from a drawable named after the goal's image, and calls Reload. Reload can be called again
 * to restyle the card after Selected changes.
 */
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Google.Android.Material.Card;
using ValneRio.AndroidNative;
using ValneRio.AndroidNative.UI.Activities;
using ValneRio.AndroidNative.UI.Fragments;
using ValneRio.AndroidNative.Utils;
using ValneRio.Core.NetStandard.Models;
using System;

namespace ValneRio.AndroidNative.UI.Fragments
{
    public class GoalFragment : Fragment
    {
        #region Declarations

        private Goal _GoalItem;

        private MaterialCardView _CardView;
        private ImageView _ImageView;
        private ImageView _ArrowImageView;

        #endregion

        #region Initializations                      

        /// <summary>
        /// Only the Goal constructor sets _GoalItem, which OnViewCreated and Reload both read.
        /// </summary>
        public GoalFragment()
        {
        }

        public GoalFragment(Goal item)
        {
            _GoalItem = item;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            _ImageView = view.FindViewById<ImageView>(Resource.Id.imageView);
            _ArrowImageView = view.FindViewById<ImageView>(Resource.Id.arrowImageView);

            if (!string.IsNullOrEmpty(_GoalItem?.Image))
            {
                // The image name is lowercased to match Android resource naming, so "Run" looks up
                // the drawable "run".
                var imageIdentifier = this.Resources.GetIdentifier(_GoalItem.Image.ToLower(), "drawable", this.Context.PackageName);
                _ImageView.SetImageResource(imageIdentifier);
            }

            _CardView = view.FindViewById<MaterialCardView>(Resource.Id.cardView);
            Reload();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Passing false leaves attaching the view to the fragment manager.
            return inflater.Inflate(Resource.Layout.goal_page_view, container, false);
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Needs OnViewCreated to have run first, since the view fields are null until then.
        /// </summary>
        public void Reload()
        {
            // Starts from the unselected look on every call, so a card that was selected returns
            // to normal when Selected is cleared.
            _CardView.CardBackgroundColor = ColorStateList.ValueOf(Style.COLOR_PAGE_BACKGROUND);
            _CardView.StrokeColor = (int)Color.ParseColor("#fefefe");
            _CardView.StrokeWidth = Extensions.dpToPx(2);
            _ImageView.SetColorFilter(Style.COLOR_TEXT_TITLE);
            // Invisible rather than gone, so the arrow keeps its space and the layout does not
            // shift between the two states.
            _ArrowImageView.Visibility = ViewStates.Invisible;
            _CardView.SetContentPadding(0, 0, 0, 0);

            // Selected swaps the background and the icon tint, shows the arrow and makes the
            // stroke white.
            if (_GoalItem?.Selected == true)
            {
                _CardView.CardBackgroundColor = ColorStateList.ValueOf(Style.COLOR_TEXT_TITLE);
                _ImageView.SetColorFilter(Style.COLOR_PAGE_BACKGROUND);
                _ArrowImageView.Visibility = ViewStates.Visible;
                _CardView.StrokeColor = (int)Color.White;
            }
        }

        #endregion
    }
}

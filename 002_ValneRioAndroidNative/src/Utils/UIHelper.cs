/*
 * Static UI helpers that hide the soft keyboard for a view and dispose a collection while skipping
 * dead Java wrappers. They also draw a bitmap onto a white square with a circular white stroke as
 * a rounded drawable, and bold the first case-insensitive match of a phrase within a string. The
 * keyboard helper runs on the main thread through UiThreadUtil and checks that the view is still
 * alive through JavaUtil. The dispose helper uses JavaUtil the same way.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Media;
using Android.OS;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.Core.Graphics.Drawable;
using ValneRio.AndroidNative;
using ValneRio.AndroidNative.UI;
using ValneRio.AndroidNative.UI.Activities;
using ValneRio.AndroidNative.UI.Fragments;
using ValneRio.Core.NetStandard;
using ValneRio.Core.NetStandard.Services;
using System;
using System.Collections.Generic;

namespace ValneRio.AndroidNative.Utils
{
    public static class UIHelper
    {
        #region Public Static Methods

        /// <summary>
        /// Hides the keyboard.
        /// </summary>
        /// <param name="view">View.</param>
        public static void HideKeyboard(View view)
        {
            // The work is wrapped in an action so it can run inline on the UI thread or be posted
            // there from any other thread.
            Action action = new Action(() =>
            {
                if (JavaUtil.IsNotNull(view))
                {
                    Context context = view.Context;
                    // The using block disposes only the managed wrapper around the system service
                    // once the call returns.
                    using (InputMethodManager inputMethodManager = (InputMethodManager)context.GetSystemService(global::Android.Content.Context.InputMethodService))
                    {
                        IBinder iBinder = view.WindowToken;
                        // A view that is not attached to a window has no token, and then nothing
                        // is hidden.
                        if (iBinder != null)
                        {
                            // NotAlways leaves the keyboard up if it was shown with the forced
                            // flag.
                            inputMethodManager.HideSoftInputFromWindow(iBinder, HideSoftInputFlags.NotAlways);
                        }
                    }
                }
            });

            if (UiThreadUtil.IsOnUiThread())
            {
                action.Invoke();
            }
            else
            {
                UiThreadUtil.RunOnUiThread(action);
            }
        }

        #endregion

        #region Generic Dispose Method

        public static void Dispose<T>(ICollection<T> items, Action<T> beforeAction = null, Action<T> afterAction = null) where T : IDisposable
        {
            // Null collections, null items and Java wrappers with a zero handle are skipped, and
            // every other item gets beforeAction, Dispose and then afterAction, so afterAction
            // receives an already disposed item.
            if (items != null)
            {
                foreach (var item in items)
                {
                    if (item != null)
                    {
                        if (item is Android.Runtime.IJavaObject)
                        {
                            var jObject = item as Android.Runtime.IJavaObject;
                            if (JavaUtil.IsNull(jObject)) { continue; }
                        }

                        beforeAction?.Invoke(item);
                        item.Dispose();
                        afterAction?.Invoke(item);
                    }
                }
            }
        }

        #endregion


        /// <summary>
        /// The imageView receiver is not used, so only bitmap and resources shape the result.
        /// </summary>
        public static RoundedBitmapDrawable CreateRoundedBitmapDrawableWithBorder(this ImageView imageView, Bitmap bitmap, Resources resources)
        {
            var bitmapWidth = bitmap.Width;
            var bitmapHeight = bitmap.Height;
            var borderWidthHalf = 10;

            // Integer halves: a 200x100 bitmap gives radius 50, square side 100 and canvas side
            // 110.
            var bitmapRadius = Math.Min(bitmapWidth, bitmapHeight) / 2;
            var bitmapSquareWidth = Math.Min(bitmapWidth, bitmapHeight);
            var newBitmapSquareWidth = bitmapSquareWidth + borderWidthHalf;

            Bitmap roundedBitmap = Bitmap.CreateBitmap(newBitmapSquareWidth, newBitmapSquareWidth, Bitmap.Config.Argb8888);
            Canvas canvas = new Canvas(roundedBitmap);

            canvas.DrawColor(Color.White);

            // The offsets center the bitmap on the canvas: a 100x100 bitmap is drawn at (5,5),
            // and a 200x100 one at (-45,5), which cuts 45 pixels off each side.
            var offsetX = (newBitmapSquareWidth - bitmapWidth) / 2;
            var offsetY = (newBitmapSquareWidth - bitmapHeight) / 2;

            canvas.DrawBitmap(bitmap, offsetX, offsetY, null);

            Paint borderPaint = new Paint();
            borderPaint.SetStyle(Paint.Style.Stroke);
            // The stroke is centered on a circle of radius newBitmapSquareWidth/2, so a width of
            // 20 paints 10 pixels inside and 10 outside that circle; on a 110 canvas the circle
            // touches the edges, and the outer half is clipped there.
            borderPaint.StrokeWidth = borderWidthHalf * 2;
            borderPaint.SetARGB(Color.White.A, Color.White.R, Color.White.G, Color.White.B);
            canvas.DrawCircle(canvas.Width / 2, canvas.Width / 2, newBitmapSquareWidth / 2, borderPaint);

            RoundedBitmapDrawable roundedBitmapDrawable = RoundedBitmapDrawableFactory.Create(resources, roundedBitmap);
            // The corner radius uses the source bitmap's half side rather than the larger canvas,
            // giving 50 on the 110-pixel canvas in the example above.
            roundedBitmapDrawable.CornerRadius = bitmapRadius;
            roundedBitmapDrawable.SetAntiAlias(true);

            return roundedBitmapDrawable;
        }

        public static SpannableStringBuilder MakeSectionOfTextBold(this string text, string textToBold)
        {
            SpannableStringBuilder builder = new SpannableStringBuilder();

            // Throws if textToBold is null, while an empty or whitespace-only phrase returns the
            // text unchanged.
            if (textToBold.Length > 0 && !string.IsNullOrEmpty(textToBold.Trim()))
            {
                //for counting start/end indexes
                string testText = text.ToLower();
                string testTextToBold = textToBold.ToLower();
                // Both sides are lowercased so the match ignores case, and only the first
                // occurrence is found.
                int startingIndex = testText.IndexOf(testTextToBold, StringComparison.InvariantCulture);
                // For example, "Hello World" with "world" gives start 6 and end 11, so "World"
                // becomes bold.
                int endingIndex = startingIndex + testTextToBold.Length;
                //for counting start/end indexes

                if (startingIndex < 0 || endingIndex < 0)
                {
                    // With no match, the start is -1 and the plain text is returned.
                    builder.Append(text);
                    return builder;
                }
                else if (startingIndex >= 0 && endingIndex >= 0)
                {
                    builder.Append(text);
                    // The indexes found in the lowercased copy are applied to the original text,
                    // so they line up only while lowercasing keeps the length unchanged.
                    builder.SetSpan(new StyleSpan(TypefaceStyle.Bold), startingIndex, endingIndex, 0);
                }
            }
            else
            {
                builder.Append(text);
                return builder;
            }

            return builder;
        }
    }
}

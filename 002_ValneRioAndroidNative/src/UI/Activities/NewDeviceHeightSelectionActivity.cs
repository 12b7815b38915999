/*
 * Shows a screen where the user picks a body height in centimetres by scrolling a vertical ruler
 * of labels from 250 down to 50. The view model arrives as JSON in the intent and is read back in
 * OnCreate. Scroll changes run SetScrolledItem, which turns the scroll offset into _CurrentHeight
 * and updates the cm and feet/inch labels. Layout changes size the spacer views and, when editing
 * an existing height, scroll to it. Two Skia canvases draw the ruler ticks and the highlighted
 * centre marker. The Next button writes the height back and either saves and closes or moves on to
 * goal selection.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Runtime;
using Android.Widget;
using ValneRio.AndroidNative.Utils;
using ValneRio.Core.NetStandard.ViewModels;
using Plugin.CurrentActivity;
using Newtonsoft.Json;
using ValneRio.Core.NetStandard.Utils;
using System.Threading.Tasks;
using SkiaSharp.Views.Android;
using SkiaSharp;
using ValneRio.Core.NetStandard.Services;
using Android.Views;
using ValneRio.AndroidNative.UI.Views;

namespace ValneRio.AndroidNative.UI.Activities
{
    [Activity(WindowSoftInputMode = SoftInput.AdjustPan)]
    public class NewDeviceHeightSelectionActivity : BaseActivity, View.IOnLayoutChangeListener
    {
        /// <summary>
        /// Serializes the view model into the "ViewModel" extra, dropping nulls and keeping
        /// defaults, and starts the screen from the current foreground activity. OnCreate reads the
        /// same key back, so the view model must round-trip through JSON.
        /// </summary>
        public static void StartActivity(NewDeviceViewModel viewModel)
        {
            var intent = new Android.Content.Intent(Application.Context, typeof(NewDeviceHeightSelectionActivity));
            intent.PutExtra("ViewModel", JsonConvert.SerializeObject(viewModel, Formatting.None, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Include }));
            CrossCurrentActivity.Current.Activity.StartActivity(intent);
        }

        protected override ActivitySettings Initialize()
        {
            return new ActivitySettings
            {
                ThemeId = Resource.Style.AppTheme_NoActionBar,
                ContentViewId = Resource.Layout.activity_new_device_height_selection,
                ActivityTitle = "",
                HideActionBar = true,
                HideBackButton = false,
            };
        }

        /// <summary>
        /// Built from the intent's JSON in OnCreate; its NewDeviceRegistration flag picks between
        /// the registration path and the edit path throughout this class.
        /// </summary>
        NewDeviceViewModel _ViewModel;

        FixedMaterialButton _NextButton;
        TextView _TitleTextView;

        /// <summary>
        /// Range and label spacing in centimetres; one label per step gives (250 - 50) / 10 + 1 =
        /// 21 labels.
        /// </summary>
        int _MinHeight = 50;
        int _MaxHeight = 250;
        int _HeightStep = 10;

        /// <summary>
        /// Row height in dp; SetScrolledItem divides the scroll offset by its pixel size, so
        /// scrolling one row changes the value by one _HeightStep.
        /// </summary>
        int _LabelHeight = 50;

        SKCanvasView _SKCanvasView;
        SKCanvasView _SKCanvasView2;

        /// <summary>
        /// Last scroll view height seen, so OnLayoutChange only resizes the spacers when the height
        /// actually changes.
        /// </summary>
        double _PickerScrollViewHeight;
        int _CurrentHeight;
        /// <summary>
        /// Pixel offset that centres the stored height when editing; zero when registering, and
        /// also when the stored height is 250.
        /// </summary>
        double _InitialSelectedY;

        ScrollView _ScrollView;
        LinearLayout _PickerStackLayout;
        View _FirstBoxView;
        View _LastBoxView;
        TextView _HeightCmTextView;
        TextView _UnitCmTextView;
        TextView _HeightInchTextView;

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _ViewModel = JsonConvert.DeserializeObject<NewDeviceViewModel>(Intent.GetStringExtra("ViewModel"));
                        
            _TitleTextView = FindViewById<TextView>(Resource.Id.titleTextView);
            Style.StyleLabel_PageTitle(_TitleTextView);
            _TitleTextView.Text = Loc.GetString("registration_height_title");

            _NextButton = FindViewById<FixedMaterialButton>(Resource.Id.nextButton);
            // Posted so the button has been measured before half its height is used as the corner
            // radius.
            _NextButton.Post(() => { Style.StyleButton_Gradient(_NextButton, _NextButton.Height / 2); });

            if(_ViewModel.NewDeviceRegistration)
            {
                _NextButton.Text = Loc.GetString("misc_next");
            }
            else
            {
                _NextButton.Text = Loc.GetString("misc_save");
            }
            
            _ScrollView = _ContentFrameLayout.FindViewById<ScrollView>(Resource.Id.pickerScrollView);
            // Runs after the first layout. If no initial offset was scheduled, a new registration
            // jumps to the bottom, where 50 sits; otherwise the value is read from the current
            // scroll position.
            _ScrollView.Post(() => 
            {
                if (!_SelectedItemInitialized && _InitialSelectedY == 0)
                {
                    if (_ViewModel.NewDeviceRegistration)
                        _ScrollView.FullScroll(FocusSearchDirection.Down);
                    else
                        SetScrolledItem();
                }
            });
            _ScrollView.HorizontalScrollBarEnabled = false;
            _ScrollView.VerticalScrollBarEnabled = false;

            _PickerStackLayout = FindViewById<LinearLayout>(Resource.Id.pickerStackLayout);
            _FirstBoxView = FindViewById<View>(Resource.Id.firstBoxView);
            _LastBoxView = FindViewById<View>(Resource.Id.lastBoxView);

            _SKCanvasView = FindViewById<SKCanvasView>(Resource.Id.skCanvasView);
            _SKCanvasView2 = FindViewById<SKCanvasView>(Resource.Id.skCanvasView2);

            _HeightCmTextView = FindViewById<TextView>(Resource.Id.heightCmTextView);
            Style.StyleLabel(_HeightCmTextView);
            _HeightCmTextView.SetMaxLines(1);
            _HeightCmTextView.SetTextColor(Style.COLOR_TEXT_TITLE);
            _HeightCmTextView.SetTextSize(Android.Util.ComplexUnitType.Sp, 108);

            _UnitCmTextView = FindViewById<TextView>(Resource.Id.heightCmUnitTextView);
            Style.StyleLabel(_UnitCmTextView);
            _UnitCmTextView.SetTextColor(Style.COLOR_TEXT_TITLE);
            _UnitCmTextView.SetTextSize(Android.Util.ComplexUnitType.Sp, 32);
            _UnitCmTextView.SetMaxLines(1);

            _HeightInchTextView = FindViewById<TextView>(Resource.Id.heightInchesTextView);
            Style.StyleLabel(_HeightInchTextView);
            _HeightInchTextView.SetTextSize(Android.Util.ComplexUnitType.Sp, 32);
            _HeightInchTextView.SetTextColor(Style.COLOR_CHART_PRIMARY);
            _HeightInchTextView.SetMaxLines(1);

            // _CurrentHeight starts at the minimum while the big label shows the maximum; the two
            // agree only once SetScrolledItem runs.
            _CurrentHeight = _MinHeight;
            _HeightCmTextView.Text = _MaxHeight.ToString();
            _HeightInchTextView.Text = _MaxHeight.ToFeetInches();

            // Labels go top to bottom from largest to smallest, so scrolling down lowers the
            // value.
            for (int i = _MaxHeight; i >= _MinHeight; i -= _HeightStep)
            {
                var weightTextView = new TextView(this);                
                weightTextView.SetTextColor(Style.COLOR_TEXT_NORMAL);
                weightTextView.Text = i.ToString();

                var layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, _LabelHeight.dpToPx());
                weightTextView.Gravity = GravityFlags.Center;
                weightTextView.LayoutParameters = layoutParams;
                weightTextView.Ellipsize = Android.Text.TextUtils.TruncateAt.End;
                weightTextView.SetMaxLines(1);
                _PickerStackLayout.AddView(weightTextView);
            }

            if (!_ViewModel.NewDeviceRegistration)
            {
                // Rows from the top times row pixels. For example, a height of 180 with 50 dp rows
                // at 2x density (100 px) gives (250 - 180) / 10 = 7 rows, or 700 px.
                _InitialSelectedY = Math.Truncate((double)_LabelHeight.dpToPx() * (((double)_MaxHeight - (double)_ViewModel.Registration.Height) / (double)_HeightStep));
            }

            _QuestionButton = FindViewById<FixedMaterialButton>(Resource.Id.questionButton);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Handlers are attached here and removed in OnPause, so each pause/resume cycle leaves
            // exactly one subscription.
            _NextButton.Click += _NextButton_Click;
            _SKCanvasView.PaintSurface += _SKCanvasView_PaintSurface;
            _SKCanvasView2.PaintSurface += _SKCanvasView_PaintSurface2;
            _ScrollView.ScrollChange += _ScrollView_ScrollChange;
            _QuestionButton.Click += _QuestionButton_Click;

            _ScrollView.AddOnLayoutChangeListener(this);
        }

        protected override void OnPause()
        {
            base.OnPause();
            _NextButton.Click -= _NextButton_Click;
            _SKCanvasView.PaintSurface -= _SKCanvasView_PaintSurface;
            _SKCanvasView2.PaintSurface -= _SKCanvasView_PaintSurface2;
            _ScrollView.ScrollChange -= _ScrollView_ScrollChange;
            _QuestionButton.Click -= _QuestionButton_Click;

            _ScrollView.RemoveOnLayoutChangeListener(this);
        }

        FixedMaterialButton _QuestionButton;

        private void _QuestionButton_Click(object sender, EventArgs e)
        {
            ShowInfoMessageView(Loc.GetString("registration_height_info_message_title"), Loc.GetString("registration_height_info_message_text"), InfoMessageType.Positive, "", null, null);
        }

        private void _ScrollView_ScrollChange(object sender, View.ScrollChangeEventArgs e)
        {
            SetScrolledItem();
        }

        /// <summary>
        /// Each spacer is half the scroll view height minus half a row. This centres the 250 label
        /// at scroll 0 and the 50 label at full scroll. When a stored height exists, the scroll to
        /// it is posted after the resize and the value is read afterwards.
        /// </summary>
        public void OnLayoutChange(View v, int left, int top, int right, int bottom, int oldLeft, int oldTop, int oldRight, int oldBottom)
        {
            // Compared with a tolerance because the stored height is a double.
            if (Math.Abs(_PickerScrollViewHeight - _ScrollView.Height) > 0.000001)
            {
                _PickerScrollViewHeight = _ScrollView.Height;

                _FirstBoxView.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, (_ScrollView.Height / 2) - (_LabelHeight.dpToPx() / 2));
                _LastBoxView.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, (_ScrollView.Height / 2) - (_LabelHeight.dpToPx() / 2));

                if (_InitialSelectedY != 0)
                {
                    RunOnUiThread(() =>
                    {
                        // Marks that the initial scroll has been scheduled, which the post set up
                        // in OnCreate checks.
                        _SelectedItemInitialized = true;
                        _ScrollView.Post(async () =>
                        {
                            _ScrollView.ScrollTo(0, (int)_InitialSelectedY);
                            // Reads the value half a second after the scroll request rather than
                            // straight away.
                            await Task.Delay(500);
                            SetScrolledItem();
                        });
                    });
                    
                }
            }
        }

        bool _SelectedItemInitialized = false;

        /// <summary>
        /// Draws the ruler. A vertical centre line comes first, then a full-width tick at the
        /// centre of each label row (21 ticks). Last come half-width ticks on the boundaries
        /// between rows (20 ticks). Y positions start below the first spacer and advance by one
        /// row, mapped to canvas pixels by scale.
        /// </summary>
        private void _SKCanvasView_PaintSurface(object sender, SKPaintSurfaceEventArgs e)
        {
            float scale = e.Info.Width / _SKCanvasView.Width;

            var info = e.Info;
            SKSurface surface = e.Surface;
            SKCanvas canvas = surface.Canvas;

            canvas.Clear();

            var points = new List<SKPoint>();
            points.Add(new SKPoint(info.Width / 2, 0));
            points.Add(new SKPoint(info.Width / 2, info.Height));

            // Centre of the top label: the end of the spacer plus half a row.
            var StartY = (_FirstBoxView.Height * scale) + (_LabelHeight.dpToPx() * scale / 2f);
            var startX = 0;
            var endX = info.Width;

            for (var i = _MinHeight; i <= _MaxHeight; i += _HeightStep)
            {
                points.Add(new SKPoint(startX, StartY));
                points.Add(new SKPoint(endX, StartY));

                StartY = StartY + _LabelHeight.dpToPx() * scale;
            }

            // Minor ticks start one full row below the spacer, on the boundary between the first
            // and second labels, and span the middle half of the width.
            StartY = (_FirstBoxView.Height * scale) + (_LabelHeight.dpToPx() * scale);
            startX = info.Width / 4;
            endX = startX + (info.Width / 2);

            for (var i = _MinHeight; i < _MaxHeight; i += _HeightStep)
            {
                points.Add(new SKPoint(startX, StartY));
                points.Add(new SKPoint(endX, StartY));

                StartY = StartY + _LabelHeight.dpToPx() * scale;
            }

            var paint = new SKPaint
            {
                Style = SKPaintStyle.Stroke,
                Color = SKColor.Parse("ffffff"),
                StrokeWidth = 2f,
                StrokeCap = SKStrokeCap.Round,
                IsAntialias = true,
            };

            // Lines mode joins consecutive pairs of points into separate segments, which is why
            // points are added as start/end pairs.
            SKPointMode mode = SKPointMode.Lines;

            canvas.DrawPoints(mode, points.ToArray(), paint);
            paint.Dispose();
        }

        /// <summary>
        /// Draws only the fixed marker. It is a full-width line at the same Y as the first full
        /// tick on the other canvas, plus a dot 30 dp from the left edge. Scale is taken from the
        /// first canvas's width.
        /// </summary>
        private void _SKCanvasView_PaintSurface2(object sender, SKPaintSurfaceEventArgs e)
        {
            float scale = e.Info.Width / _SKCanvasView.Width;

            var info = e.Info;
            SKSurface surface = e.Surface;
            SKCanvas canvas = surface.Canvas;

            canvas.Clear();

            var points = new List<SKPoint>();

            var StartY = (_FirstBoxView.Height * scale) + (_LabelHeight.dpToPx() * scale / 2f);
            var startX = 0;
            var endX = info.Width;

            points.Add(new SKPoint(startX, StartY));
            points.Add(new SKPoint(endX, StartY));

            var paint = new SKPaint
            {
                Style = SKPaintStyle.Stroke,
                Color = new SKColor(Style.COLOR_CHART_PRIMARY.R, Style.COLOR_CHART_PRIMARY.G, Style.COLOR_CHART_PRIMARY.B, Style.COLOR_CHART_PRIMARY.A),
                StrokeWidth = 2f,
                StrokeCap = SKStrokeCap.Round,
                IsAntialias = true,
            };

            SKPointMode mode = SKPointMode.Lines;

            canvas.DrawPoints(mode, points.ToArray(), paint);

            var paint2 = new SKPaint
            {
                Style = SKPaintStyle.Stroke,
                Color = new SKColor(Style.COLOR_CHART_PRIMARY.R, Style.COLOR_CHART_PRIMARY.G, Style.COLOR_CHART_PRIMARY.B, Style.COLOR_CHART_PRIMARY.A),
                StrokeWidth = 8f,
                StrokeCap = SKStrokeCap.Round,
                IsAntialias = true,
            };

            // Radius 8 canvas pixels with an 8-pixel stroke, centred on the marker line.
            canvas.DrawCircle(30.dpToPx(), StartY, 8, paint2);
            paint.Dispose();
            paint2.Dispose();
        }
        /// <summary>
        /// Writes the picked height into the view model. When editing, it awaits the goal save and
        /// closes the screen; when registering, it passes the view model on to goal selection.
        /// </summary>
        async void _NextButton_Click(object sender, EventArgs e)
        {
            _ViewModel.Registration.Height = _CurrentHeight;

            if (!_ViewModel.NewDeviceRegistration)
            {
                await _ViewModel.SaveGoalsAsync();
                Finish();
            }
            else
            {
                NavigationService.Instance.ShowNewDeviceGoalSelection(_ViewModel);
            }            
        }

        /// <summary>
        /// Turns the scroll offset into a height: each row scrolled lowers the value by one step,
        /// then the result is truncated and clamped. For example, with 100 px rows and ScrollY 735:
        /// 7.35 * 10 = 73.5, 250 - 73.5 = 176.5, which truncates to 176.
        /// </summary>
        void SetScrolledItem()
        {
            double newValueDouble = Math.Truncate((double)(_MaxHeight - ((float)_ScrollView.ScrollY / (float)_LabelHeight.dpToPx() + 0) * _HeightStep));
            // Clamped so any offset outside the rows still gives a value between 50 and 250.
            if (newValueDouble < _MinHeight)
            {
                newValueDouble = _MinHeight;
            }
            if (newValueDouble > _MaxHeight)
            {
                newValueDouble = _MaxHeight;
            }

            _CurrentHeight = (int)newValueDouble;
            _HeightCmTextView.Text = _CurrentHeight.ToString();
            _HeightInchTextView.Text = _CurrentHeight.ToFeetInches();
        }
    }
}

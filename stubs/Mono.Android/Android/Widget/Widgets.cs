// Stand-in for the other Android.Widget controls the app uses: they keep their values and raise their change events.
using System;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public partial class CompoundButton : Button
    {
        public partial interface IOnCheckedChangeListener : IJavaObject
        {
            void OnCheckedChanged(CompoundButton buttonView, bool isChecked);
        }

        public partial class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked)
            {
                IsChecked = isChecked;
            }

            public bool IsChecked { get; }
        }

        bool _Checked;
        IOnCheckedChangeListener _CheckedChangeListener;

        public CompoundButton(Context context) : base(context)
        {
        }

        public CompoundButton(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public CompoundButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            _Checked = attrs != null && ReadAttribute(attrs, "checked") == "true";
        }

        public CompoundButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public ColorStateList ButtonTintList { get; set; }

        public virtual bool Checked
        {
            get => _Checked;
            set
            {
                if (_Checked != value)
                {
                    _Checked = value;
                    _CheckedChangeListener?.OnCheckedChanged(this, value);
                    CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
                }
            }
        }

        public void SetOnCheckedChangeListener(IOnCheckedChangeListener listener) => _CheckedChangeListener = listener;

        public virtual void Toggle() => Checked = !Checked;

        public override bool PerformClick()
        {
            Toggle();
            return base.PerformClick();
        }
    }

    public partial class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context)
        {
        }

        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public CheckBox(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public CheckBox(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public partial class ProgressBar : View
    {
        int _Progress;

        public ProgressBar(Context context) : base(context)
        {
        }

        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ProgressBar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public ProgressBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Lowering Max here leaves an existing Progress as it was; Android clamps the progress
        /// down to the new maximum.
        /// </summary>
        public virtual int Max { get; set; } = 100;

        public virtual int Progress
        {
            get => _Progress;
            set => _Progress = Math.Clamp(value, 0, Math.Max(0, Max));
        }

        /// <summary>
        /// The animate flag is ignored in this stub.
        /// </summary>
        public void SetProgress(int progress, bool animate) => Progress = progress;
    }

    public partial class HorizontalScrollView : FrameLayout
    {
        public HorizontalScrollView(Context context) : base(context)
        {
        }

        public HorizontalScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public HorizontalScrollView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public HorizontalScrollView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// This stub jumps straight to the position; Android animates the scroll.
        /// </summary>
        public void SmoothScrollTo(int x, int y) => ScrollTo(x, y);
    }

    public partial class NumberPicker : LinearLayout
    {
        public NumberPicker(Context context) : base(context)
        {
        }

        public NumberPicker(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public NumberPicker(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int MinValue { get; set; }

        public int MaxValue { get; set; }

        /// <summary>
        /// The value is stored exactly as given. Android clamps it into MinValue to MaxValue, or
        /// wraps it into that range when the selector wheel wraps.
        /// </summary>
        public int Value { get; set; }

        public bool WrapSelectorWheel { get; set; }

        public string[] DisplayedValues { get; private set; }

        public void SetDisplayedValues(string[] displayedValues) => DisplayedValues = displayedValues;
    }

    public partial class DatePicker : FrameLayout
    {
        public DatePicker(Context context) : base(context)
        {
        }

        public DatePicker(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public DatePicker(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public partial class DateChangedEventArgs : EventArgs
        {
            public DateChangedEventArgs(DatePicker view, int year, int monthOfYear, int dayOfMonth)
            {
                View = view;
                Year = year;
                MonthOfYear = monthOfYear;
                DayOfMonth = dayOfMonth;
            }

            public DatePicker View { get; }

            public int Year { get; }

            public int MonthOfYear { get; }

            public int DayOfMonth { get; }
        }

        DateTime _DateTime = DateTime.Today;

        public event EventHandler<DateChangedEventArgs> DateChanged;

        // A new date (picked by the user, or set as updateDate does) raises DateChanged; the month is counted from 0, as Java's.
        public DateTime DateTime
        {
            get => _DateTime;
            set
            {
                if (_DateTime != value.Date)
                {
                    _DateTime = value.Date;
                    DateChanged?.Invoke(this, new DateChangedEventArgs(this, _DateTime.Year, _DateTime.Month - 1, _DateTime.Day));
                }
            }
        }
    }

    public partial class TimePicker : FrameLayout
    {
        public TimePicker(Context context) : base(context)
        {
        }

        public TimePicker(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public TimePicker(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public partial class TimeChangedEventArgs : EventArgs
        {
            public TimeChangedEventArgs(TimePicker view, int hourOfDay, int minute)
            {
                View = view;
                HourOfDay = hourOfDay;
                Minute = minute;
            }

            public TimePicker View { get; }

            public int HourOfDay { get; }

            public int Minute { get; }
        }

        int _Hour = DateTime.Now.Hour;
        int _Minute = DateTime.Now.Minute;

        public event EventHandler<TimeChangedEventArgs> TimeChanged;

        // A new hour or minute (picked by the user, or set) raises TimeChanged, as setHour and setMinute do.
        public int Hour
        {
            get => _Hour;
            set => SetTime(value, _Minute);
        }

        public int Minute
        {
            get => _Minute;
            set => SetTime(_Hour, value);
        }

        void SetTime(int hour, int minute)
        {
            if (hour != _Hour || minute != _Minute)
            {
                _Hour = hour;
                _Minute = minute;
                TimeChanged?.Invoke(this, new TimeChangedEventArgs(this, hour, minute));
            }
        }

        public bool Is24HourView { get; private set; }

        public void SetIs24HourView(Java.Lang.Boolean is24HourView) => Is24HourView = is24HourView.BooleanValue();
    }
}

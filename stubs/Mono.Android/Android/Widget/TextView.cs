// Stand-in for Android.Widget's text views and buttons: keep text, colours and checked state, raise text/check events.
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
    public partial class TextView : View
    {
        string _Text = "";

        public TextView(Context context) : base(context)
        {
        }

        public TextView(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            if (attrs != null)
            {
                _Text = ReadAttribute(attrs, "text") ?? "";
                Hint = ReadAttribute(attrs, "hint");
            }
        }

        public TextView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context, attrs, defStyleAttr)
        {
        }

        public TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public enum BufferType
        {
            Normal = 0,
            Spannable = 1,
            Editable = 2
        }

        public partial class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, ImeAction actionId, KeyEvent e)
            {
                Handled = handled;
                ActionId = actionId;
                Event = e;
            }

            public bool Handled { get; set; }

            public ImeAction ActionId { get; }

            public KeyEvent Event { get; }
        }

        Java.Lang.ICharSequence _Formatted;

        public event EventHandler<EditorActionEventArgs> EditorAction;

        public InputTypes InputType { get; set; }

        public ImeAction ImeOptions { get; set; }

        // The host's IME action key (e.g. Done): raises EditorAction as the keyboard would.
        public virtual void OnEditorAction(ImeAction actionCode) => EditorAction?.Invoke(this, new EditorActionEventArgs(true, actionCode, null));

        public event EventHandler<TextChangedEventArgs> BeforeTextChanged;

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;

        public virtual string Text
        {
            get => _Text;
            set => SetText(value);
        }

        public void SetText(string text)
        {
            text ??= "";
            _Formatted = null;
            var old = _Text;
            BeforeTextChanged?.Invoke(this, new TextChangedEventArgs(old, 0, old.Length, text.Length));
            _Text = text;
            TextChanged?.Invoke(this, new TextChangedEventArgs(text, 0, old.Length, text.Length));
            AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(new SpannableStringBuilder(text)));
            RequestLayout();
        }

        public void SetText(string text, BufferType type) => SetText(text);

        public void SetText(Java.Lang.ICharSequence text, BufferType type) => TextFormatted = text;

        public Java.Lang.ICharSequence TextFormatted
        {
            get => _Formatted ?? new SpannableString(_Text);
            set
            {
                SetText(value?.ToString());
                _Formatted = value;
            }
        }

        public void SetText(int resid) => SetText(Resources.GetString(resid));

        public string Hint { get; set; }

        public Color CurrentTextColor { get; private set; } = Color.Black;

        public virtual void SetTextColor(Color color) => CurrentTextColor = color;

        public Android.Content.Res.ColorStateList TextColors { get; private set; }

        public virtual void SetTextColor(Android.Content.Res.ColorStateList colors)
        {
            TextColors = colors;
            // This stub always takes the list's default colour; Android picks the colour that
            // matches the view's current drawable state.
            CurrentTextColor = new Color(colors.DefaultColor);
        }

        public float TextSize { get; set; } = 42f;

        /// <summary>
        /// Every unit other than px is scaled here as sp by ScaledDensity. Android instead converts
        /// dip by density, and pt, in and mm by their own factors.
        /// </summary>
        public virtual void SetTextSize(ComplexUnitType unit, float size) => TextSize = unit == ComplexUnitType.Px ? size : size * (Resources?.DisplayMetrics?.ScaledDensity ?? 1f);

        public Typeface Typeface { get; set; }

        /// <summary>
        /// The style is ignored here; Android applies it, choosing a bold or italic face or faking
        /// it.
        /// </summary>
        public virtual void SetTypeface(Typeface tf, TypefaceStyle style) => Typeface = tf;

        public GravityFlags Gravity { get; set; }

        public TextUtils.TruncateAt Ellipsize { get; set; }

        public int MaxLines { get; private set; } = int.MaxValue;

        public virtual void SetMaxLines(int maxLines) => MaxLines = maxLines;

        public bool AllCaps { get; private set; }

        /// <summary>
        /// This stub only stores the flag; Android upper-cases the text it displays.
        /// </summary>
        public void SetAllCaps(bool allCaps) => AllCaps = allCaps;

        public float LetterSpacing { get; set; }

        public Color CurrentHintTextColor { get; private set; } = Color.Gray;

        public void SetHintTextColor(Color color) => CurrentHintTextColor = color;

        /// <summary>
        /// This stub takes the default colour, not the colour for the current state as Android
        /// does.
        /// </summary>
        public void SetHintTextColor(Android.Content.Res.ColorStateList colors) => CurrentHintTextColor = new Color(colors.DefaultColor);

        /// <summary>
        /// Android makes the text view exactly this tall by setting both its minimum and maximum
        /// height; this stub only raises the view's minimum height.
        /// </summary>
        public virtual void SetHeight(int pixels) => SetMinimumHeight(pixels);
    }

    public partial class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }

        public EditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public EditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected override bool ClickableByDefault => true;
    }

    public partial class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }

        public Button(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public Button(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public Button(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        public Button(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected override bool ClickableByDefault => true;
    }
}

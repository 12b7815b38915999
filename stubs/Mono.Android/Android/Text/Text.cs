// Stand-in for Android.Text: spannable text (the text and its spans kept), text change event data, input types.
using System;
using System.Collections.Generic;
using System.Text;
using Android.Runtime;
using Java.Lang;

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        Null = 0,
        ClassText = 1,
        ClassNumber = 2,
        ClassPhone = 3,
        ClassDatetime = 4,
        NumberFlagSigned = 4096,
        NumberFlagDecimal = 8192,
        TextVariationEmailAddress = 32,
        TextVariationPassword = 128,
        TextFlagCapSentences = 16384,
        TextFlagNoSuggestions = 524288
    }

    [Flags]
    public enum SpanTypes
    {
        InclusiveExclusive = 17,
        InclusiveInclusive = 18,
        ExclusiveExclusive = 33,
        ExclusiveInclusive = 34
    }

    public static partial class TextUtils
    {
        public sealed partial class TruncateAt : Java.Lang.Object
        {
            public static TruncateAt Start { get; } = new TruncateAt();

            public static TruncateAt Middle { get; } = new TruncateAt();

            public static TruncateAt End { get; } = new TruncateAt();

            public static TruncateAt Marquee { get; } = new TruncateAt();
        }
    }

    public partial interface ISpanned : ICharSequence
    {
    }

    public partial interface ISpannable : ISpanned
    {
        void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags);
    }

    public partial interface IEditable : ISpannable
    {
    }

    public abstract partial class SpannableStringInternal : Java.Lang.Object, ISpannable
    {
        protected readonly StringBuilder _Text;
        readonly List<(Java.Lang.Object What, int Start, int End)> _Spans = new List<(Java.Lang.Object, int, int)>();

        protected SpannableStringInternal(string text)
        {
            // A null source gives empty text here, where Android's constructors throw a
            // NullPointerException.
            _Text = new StringBuilder(text ?? "");
        }

        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags)
        {
            if (start < 0 || end > _Text.Length || start > end)
            {
                throw new IndexOutOfBoundsException("setSpan (" + start + " ... " + end + ") ends beyond length " + _Text.Length);
            }
            // The flags are dropped, and a span set twice is kept twice, where Android keeps the
            // flags and moves an attached span to its new range.
            _Spans.Add((what, start, end));
        }

        public int SpanCount => _Spans.Count;

        public char CharAt(int index) => _Text[index];

        public int Length() => _Text.Length;

        /// <summary>
        /// The copy carries text only, where Android's subsequence keeps the spans inside the
        /// range.
        /// </summary>
        public ICharSequence SubSequenceFormatted(int start, int end) => new SpannableString(_Text.ToString(start, end - start));

        public override string ToString() => _Text.ToString();
    }

    public partial class SpannableString : SpannableStringInternal
    {
        public SpannableString(string source) : base(source)
        {
        }
    }

    public partial class SpannableStringBuilder : SpannableStringInternal, IEditable
    {
        public SpannableStringBuilder() : base("")
        {
        }

        public SpannableStringBuilder(string text) : base(text)
        {
        }

        public SpannableStringBuilder Append(string text)
        {
            _Text.Append(text);
            return this;
        }
    }

    public partial class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text, int start, int beforeCount, int afterCount)
        {
            Text = text;
            Start = start;
            BeforeCount = beforeCount;
            AfterCount = afterCount;
        }

        public IEnumerable<char> Text { get; }

        public int Start { get; }

        public int BeforeCount { get; }

        public int AfterCount { get; }
    }

    public partial class AfterTextChangedEventArgs : EventArgs
    {
        public AfterTextChangedEventArgs(IEditable editable)
        {
            Editable = editable;
        }

        public IEditable Editable { get; }
    }
}

namespace Android.Text.Style
{
    public partial class StyleSpan : Java.Lang.Object
    {
        public StyleSpan(Android.Graphics.TypefaceStyle style)
        {
            Style = style;
        }

        public Android.Graphics.TypefaceStyle Style { get; }
    }

    public partial class AbsoluteSizeSpan : Java.Lang.Object
    {
        public AbsoluteSizeSpan(int size, bool dip)
        {
            Size = size;
            Dip = dip;
        }

        public int Size { get; }

        public bool Dip { get; }
    }
}

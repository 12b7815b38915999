// Stand-in for Android.Text: text change event data and an editable text holder.
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Android.Text
{
    public partial interface IEditable : IJavaObject
    {
    }

    public partial class SpannableStringBuilder : Java.Lang.Object, IEditable
    {
        readonly string _Text;

        public SpannableStringBuilder(string text)
        {
            _Text = text ?? "";
        }

        public int Length() => _Text.Length;

        public override string ToString() => _Text;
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

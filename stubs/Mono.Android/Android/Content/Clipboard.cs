// Stand-in for Android.Content.ClipboardManager and ClipData: the phone's clipboard (kept for the screen).
namespace Android.Content
{
    public partial class ClipboardManager : Java.Lang.Object
    {
        internal ClipboardManager()
        {
        }

        public ClipData PrimaryClip { get; set; }

    }

    public partial class ClipData : Java.Lang.Object
    {
        ClipData(string label, string text)
        {
            Label = label;
            Text = text;
        }

        public string Label { get; }

        internal string Text { get; }

        public static ClipData NewPlainText(string label, string text) => new ClipData(label, text);

        /// <summary>
        /// This gives just the text, while Android's ToString describes the whole clip.
        /// </summary>
        public override string ToString() => Text;
    }
}

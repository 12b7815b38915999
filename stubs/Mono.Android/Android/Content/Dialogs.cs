// Stand-in for Android.Content's dialog interfaces: IDialogInterface, its listeners and DialogClickEventArgs.
using System;

namespace Android.Content
{
    public partial interface IDialogInterface : Android.Runtime.IJavaObject
    {
        void Cancel();

        void Dismiss();
    }

    public partial class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }

    public enum DialogButtonType
    {
        Negative = -2,
        Neutral = -3,
        Positive = -1
    }
}

// Stand-in for Android.Content's dialog interfaces: IDialogInterface, its listeners and DialogClickEventArgs.
using System;

namespace Android.Content
{
    public partial interface IDialogInterface : Android.Runtime.IJavaObject
    {
        void Cancel();

        void Dismiss();
    }

    public partial interface IDialogInterfaceOnClickListener : Android.Runtime.IJavaObject
    {
        void OnClick(IDialogInterface dialog, int which);
    }

    public partial interface IDialogInterfaceOnDismissListener : Android.Runtime.IJavaObject
    {
        void OnDismiss(IDialogInterface dialog);
    }

    public partial interface IDialogInterfaceOnCancelListener : Android.Runtime.IJavaObject
    {
        void OnCancel(IDialogInterface dialog);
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

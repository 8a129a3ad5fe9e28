// Stand-in for Android.Content.IDialogInterface and the dialog click event args (Mono.Android).
using System;

namespace Android.Content
{
    public partial interface IDialogInterface
    {
        const int ButtonPositive = -1;
        const int ButtonNegative = -2;
        const int ButtonNeutral = -3;
    }

    public partial class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) => Which = which;

        public int Which { get; }
    }

    public partial class DialogMultiChoiceClickEventArgs : EventArgs
    {
        public DialogMultiChoiceClickEventArgs(int which, bool isChecked)
        {
            Which = which;
            IsChecked = isChecked;
        }

        public int Which { get; }

        public bool IsChecked { get; }
    }
}

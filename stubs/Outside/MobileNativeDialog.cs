// Stand-in for a native pop-up dialog (MobileNativeDialog): prints itself and waits for the host to press a button.
using System;

public enum MNDialogResult { YES, NO, RATED, REMIND, DECLINED }

public class MobileNativeDialog
{
    public static MobileNativeDialog Current; // the open dialog, null after an answer

    public Action<MNDialogResult> OnComplete;
    readonly string yes, no;

    public MobileNativeDialog(string title, string message, string yes, string no)
    {
        this.yes = yes;
        this.no = no;
        Current = this;
        Console.WriteLine("dialog: " + title + " - " + message + " [" + yes + " / " + no + "]");
    }

    // The host's `answer LABEL`: the first (yes) button gives YES, the second NO; false when no button shows the label.
    public bool Press(string label)
    {
        if (label != yes && label != no)
        {
            return false;
        }
        Current = null;
        if (OnComplete != null)
        {
            OnComplete(label == yes ? MNDialogResult.YES : MNDialogResult.NO);
        }
        return true;
    }
}

using System;

/// <summary>
/// Opens native dialogs with the labels set by SetLabel.
/// </summary>
public class DialogManager : Singleton<DialogManager>
{
    string yesLabel;
    string noLabel;

    public void SetLabel(string yes, string no, string close)
    {
        yesLabel = yes;
        noLabel = no;
    }

    /// <summary>
    /// Answers true when the first (yes) button is pressed, false otherwise.
    /// </summary>
    public void ShowSelectDialog(string title, string message, Action<bool> onResult)
    {
        MobileNativeDialog dialog = new MobileNativeDialog(title, message, yesLabel, noLabel);
        dialog.OnComplete += result => onResult(result == MNDialogResult.YES);
    }
}

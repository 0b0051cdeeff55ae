// Stand-in for Stan's Mobile Native Popups (MNDialogResult): the answer of a native dialog.
public enum MNDialogResult
{
    RATED,
    REMIND,
    DECLINED
}

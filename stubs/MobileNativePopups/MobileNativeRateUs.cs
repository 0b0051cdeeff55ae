// Stand-in for Stan's Mobile Native Popups (MobileNativeRateUs): the native "rate this app" dialog. There is
// no device dialog here: it answers as a player who dismisses it, which asks to be reminded later.
using System;
using UnityEngine;

public class MobileNativeRateUs
{
    private readonly string m_Title;
    private readonly string m_Message;
    private string m_AppleId;

    public event Action<MNDialogResult> OnComplete;

    public MobileNativeRateUs(string title, string message, string yes, string later, string no)
    {
        m_Title = title;
        m_Message = message;
    }

    public void SetAppleId(string appleId)
    {
        m_AppleId = appleId;
    }

    public void Start()
    {
        Debug.Log("Rate dialog \"" + m_Title + "\": " + m_Message + " (dismissed)");
        if (OnComplete != null)
        {
            OnComplete(MNDialogResult.REMIND);
        }
    }
}

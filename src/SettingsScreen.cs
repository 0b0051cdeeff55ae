using System;
using UnityEngine;

/// <summary>
/// The settings screen (Screen_Settings). Its support mail opens the player's mail app addressed to
/// support, with the player's id and device filled in so support can find the account.
/// </summary>
public class SettingsScreen : MonoBehaviour
{
    /// <summary>
    /// The support address is not part of the game's source; this one stands in for it.
    /// </summary>
    public const string k_supportAddress = "support@example.com";

    public static void OpenSupportMail()
    {
        Playground.App.LocalPlayer player = Playground.App.Manager.LocalPlayer;
        string subject = TextTableManager.Instance.GetTextPristine("$support_subject", "Support");
        string body = "Player: " + (player != null ? player.Key.ToString() : "-") + "\nDevice: " + SystemInfo.deviceModel + " (" + Application.platform + ")\n\n";

        Application.OpenURL("mailto:" + k_supportAddress + "?subject=" + Uri.EscapeDataString(subject) + "&body=" + Uri.EscapeDataString(body));
    }
}

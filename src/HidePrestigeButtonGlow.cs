/*
 * Deactivates this object on enable when the player has no positive prestige level or boss reward.
 */
using UnityEngine;

public class HidePrestigeButtonGlow : MonoBehaviour
{
    private void OnEnable()
    {
        if(LocalPlayer.Instance.prestigeLevelReward <= 0 && LocalPlayer.Instance.prestigeBossReward <= 0)
        {
            this.gameObject.SetActive(false);
        }
    }
}

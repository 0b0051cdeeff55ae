/*
 * Shows the badge object only while achievements have unclaimed rewards. It checks when enabled
 * and again whenever the game event reports an achievement change.
 */
using UnityEngine;

public class AchievementBadge : MonoBehaviour 
{
    public GameObject badge;
    
    void Awake()
    {
        UpdateBadge(false);
        GameAppStateManager.Instance.m_gameEvent.OnAchievementChanged += UpdateBadge;
    }
    
    void OnEnable()
    {
       UpdateBadge(AchievementsManager.Instance.HasUnclaimedRewards);
    }
	
	void OnDestroy () 
    {
        // The manager may already be gone during teardown, so the handler is removed only if it
        // still exists.
        if (GameAppStateManager.Instance)
            GameAppStateManager.Instance.m_gameEvent.OnAchievementChanged -= UpdateBadge;
	}
    
    private void UpdateBadge(bool hasUnclaimed)
    {
        if (badge)
            badge.SetActive(hasUnclaimed);
    }
}

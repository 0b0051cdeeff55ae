/*
 * Forwards the level, passive, active and rank upgrade button clicks to the matching
 * SurvivorStatManager handlers; the screen keeps no state of its own.
 */
using UnityEngine;

public class SurvivorUpgradeScreen : MonoBehaviour {
    public SurvivorUpgradeScreen()
    {
    }
    void Start()
    {

    }

    void Update()
    {

    }

    public void OnLevelClick()
    {
        SurvivorStatManager.Instance.OnLevelClick();
    }

    public void OnPassiveClick()
    {
        SurvivorStatManager.Instance.OnPassiveClick();
    }

    public void OnActiveClick()
    {
        SurvivorStatManager.Instance.OnActiveClick();
    }

    public void OnRankClick()
    {
        SurvivorStatManager.Instance.OnRankClick();
    }

}

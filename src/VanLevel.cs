/*
 * Shows the player's starting stage as a one-based day, so stage 0 reads "DAY 1"; this is set once
 * in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class VanLevel : MonoBehaviour
{
    Text m_startingDay;

    void Start()
    {
        m_startingDay = transform.Find("DayText").GetComponent<Text>();
        UpdateUI();
    }

    void UpdateUI()
    {
        m_startingDay.text = string.Format("DAY {0}", LocalPlayer.Instance.startingStage + 1);
    }



}

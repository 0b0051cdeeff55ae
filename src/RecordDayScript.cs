/*
 * Shows the record day on this object's Text whenever it is enabled, as highestStage plus one, and
 * leaves it blank until the record passes day 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class RecordDayScript : MonoBehaviour
{
    private void OnEnable()
    {
        UpdateUI();
    }
    private void UpdateUI()
    {
        var currentTotalStages = LocalPlayer.Instance.highestStage + 1;
        var recordDayText = GetComponent<Text>();
        if (recordDayText != null )
        {
			recordDayText.text = currentTotalStages > 1 ? string.Format("RECORD: DAY {0}", currentTotalStages) : string.Empty;
		}
    }
}

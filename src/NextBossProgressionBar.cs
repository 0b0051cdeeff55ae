/*
 * Shows the player's progress toward the next boss day each time the object is enabled. It sets a
 * label with the boss day, fills a slider by current stage over boss day, and sets a countdown
 * caption; during a tournament the slider object is hidden instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class NextBossProgressionBar : MonoBehaviour 
{
	private Slider progressionSlider;
	private int nextBossDay, current_stage;

	public GameObject findSlider;
	public Text dayToBossText, bossDay;
	void OnEnable()
	{
		if (findSlider)
		{
			if (!LocalPlayer.Instance.ActiveInTournament)
				updateBar();
			else
				findSlider.SetActive(false);
		}
	}
	
	void updateBar()
	{
		// Stored days are zero-based, so one is added for display; for example nextBossBattle 4
		// shows DAY 5.
		nextBossDay = LocalPlayer.Instance.nextBossBattle + 1;
		if (bossDay) 
			bossDay.text = "<size=22>NEXT BOSS:</size> <color=red>DAY " + nextBossDay +"</color>";
		if (findSlider != null)
		{
			current_stage = LocalPlayer.Instance.currentStage + 1; 
			// Example: currentStage 2 and nextBossBattle 4 give 3/5 = 0.6 fill and a count of 2
			// days. A negative count leaves the caption unchanged.
			float currentProgress = (float)current_stage/(float)nextBossDay;
			progressionSlider = findSlider.GetComponent<Slider>();
			progressionSlider.value = currentProgress;
			int dayToBoss = nextBossDay- current_stage;
			if (dayToBossText)
			{
				if (dayToBoss > 1)
					dayToBossText.text = "IN " + dayToBoss + " MORE DAYS";
				else if (dayToBoss == 1)
					dayToBossText.text = "IN " + dayToBoss + " MORE DAY";
				else if (dayToBoss == 0)
					dayToBossText.text = "BOSS NOW!";
			}
		}
	}
}

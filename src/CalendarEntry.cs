using UnityEngine;
using UnityEngine.UI;

public class CalendarEntry : MonoBehaviour {
    public Image rewardIcon;
    public Text dayText;
    public GameObject overlay;

    public bool collected;

    private CalendarScreen calendarScreen;

    /// <summary>
    /// num is the one-based day shown; next turns on the frame image that marks the day to claim.
    /// </summary>
    public void Init(CalendarScreen calendarScreen, int num, Sprite reward, bool upcoming, bool next) {
        this.calendarScreen = calendarScreen;
        dayText.text = string.Format("{0}", num);
        rewardIcon.sprite = reward;
        // The overlay is shown when upcoming is false, i.e. on days already collected; callers
        // pass true for days not yet reached.
        overlay.SetActive(!upcoming);
        GetComponent<Image>().enabled = next;
    }

}

/*
 * Shows the local player's currency counts and run number, and colours its backgrounds, texts and
 * tournament buttons by whether the player is in a tournament. OnEnable applies everything once
 * and subscribes DoUpdate to LocalPlayer's update event, and OnDisable removes it. As a result,
 * only the counters keep refreshing while enabled, and colours and button visibility change only
 * on the next enable. The m_shouldUpdateUI flag gates DoUpdate, while SetPremiumCurrency and
 * SetPrestigeToken write their texts directly regardless of it.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinDisplayScript : MonoBehaviour {

    private Text                        m_screenName;
    public Text                         m_coinCount;
    public Text                         m_presitageTokenCount;
    public Text                         m_premiumCoinCount;
    public Text                         m_runCount;

    public Image                        m_prestigeTokenImage;
    public Image                        m_premiumCoinImage;
    public Image                        bgImageScreenName;
    public Image                        bgImagePremiumCounter;
    public Image                        bgImagePrestigeCounter;
    public Image                        bgImagedpsCounter;
    public Image                        bgImageCoinCounter;

    public Button                       m_leaderboardTourny;
    public Button                       m_rewardsTourny;

    /// <summary>
    /// While false, DoUpdate leaves the texts alone, so values written through SetPremiumCurrency
    /// or SetPrestigeToken are not overwritten by player updates.
    /// </summary>
    bool m_shouldUpdateUI;

    public Color baseColor;
    public Color tournyColor;

	/// <summary>
	/// These are shared by every instance and filled in Awake. A default Color has r == 0, which is
	/// what marks them as not yet set, so only the first Awake assigns them.
	/// </summary>
	private static Color baseText;
	private static Color titleText;
	private static Color tournyText;

    void Awake()
    {
		if(baseText.r == 0)
		baseText = new Color(231/255f, 165/255f, 21/255f);
		if(titleText.r == 0)
		titleText = new Color(203/255f, 231/255f, 233/255f);
		
		if(tournyText.r == 0)
		tournyText = new Color(248/255f, 197/255f, 255/255f);
		
        if(m_screenName == null)
        {
            // This lookup is used only when the field was not assigned. A missing child leaves it
            // null, and later steps then skip the screen name.
            Transform trans = transform.Find("ScreenName/Text");
            m_screenName = trans != null ? trans.GetComponent<Text>() : null;
        }
    }

    void OnEnable()
    {
        SetShouldUpdateUI(true);
        UpdateCurrencyViews();
        DoUpdate();
        ChangeBGColor();
        HideTournamentButtons();
        // Paired with the removal in OnDisable so that repeated enable and disable cycles do not
        // stack handlers.
        LocalPlayer.Instance.OnLocalPlayerUpdated += DoUpdate;
    }

    void OnDisable()
    {
        LocalPlayer.Instance.OnLocalPlayerUpdated -= DoUpdate;
    }

    public void SetShouldUpdateUI(bool a_update)
    {
        m_shouldUpdateUI = a_update;
        DoUpdate();
    }

    public void DoUpdate()
    {
        // The activeSelf check stops a direct call from writing texts while the object itself is
        // inactive.
        if (m_shouldUpdateUI && gameObject.activeSelf)
        {
            if (m_coinCount != null)
            {
                m_coinCount.text = LocalPlayer.Instance.coinsAsString;
            }
            if (m_presitageTokenCount != null)
            {
                m_presitageTokenCount.text = LocalPlayer.Instance.prestigeTokensAsString;
            }
            if (m_premiumCoinCount != null)
            {
                m_premiumCoinCount.text = LocalPlayer.Instance.premiumCurrencyAsString;
            }
            if (m_runCount != null)
            {
                // Shows the run in progress, one past the completed count: 0 runs completed reads
                // "Run: 1".
                m_runCount.text = "Run: " + (LocalPlayer.Instance.runsCompleted + 1).ToString();
            }
        }
    }

    public void SetPremiumCurrency(long currency)
    {
        if (m_premiumCoinCount != null)
        {
            // Writes immediately and ignores m_shouldUpdateUI. The long is turned into display
            // text by the currency tuning's Convert.
            m_premiumCoinCount.text = TuningManager.Instance.currencyTuning.Convert(currency);
        }
    }

    public void SetPrestigeToken(long currency)
    {
        if(m_presitageTokenCount != null)
        {
            m_presitageTokenCount.text = TuningManager.Instance.currencyTuning.Convert(currency);
        }
    }

    public void UpdateCurrencyViews()
    {
    }

    void ChangeBGColor()
    {
        // The Unity object bool check also treats a destroyed Image as missing. Every background
        // takes tournyColor while the player is in a tournament and baseColor otherwise.
        if(bgImagePremiumCounter)
        {
            bgImagePremiumCounter.color = LocalPlayer.Instance.ActiveInTournament ? tournyColor : baseColor;
        }

        if(bgImagePrestigeCounter)
        {
            bgImagePrestigeCounter.color = LocalPlayer.Instance.ActiveInTournament ? tournyColor : baseColor;
        }

        if(bgImageScreenName)
        {
            bgImageScreenName.color = LocalPlayer.Instance.ActiveInTournament ? tournyColor : baseColor;
        }

        if(bgImageCoinCounter)
        {
            bgImageCoinCounter.color = LocalPlayer.Instance.ActiveInTournament ? tournyColor : baseColor;
        }

        if(bgImagedpsCounter)
        {
            bgImagedpsCounter.color = LocalPlayer.Instance.ActiveInTournament ? tournyColor : baseColor;
        }

        if(m_screenName != null)
        {
            // Outside a tournament, the screen name uses titleText while the counters use
            // baseText.
            m_screenName.color = LocalPlayer.Instance.ActiveInTournament ? tournyText : titleText;
        }
        
        if(m_coinCount != null)
        {
            m_coinCount.color = LocalPlayer.Instance.ActiveInTournament ? tournyText : baseText;
        }
        
        if(m_presitageTokenCount != null)
        {
            m_presitageTokenCount.color = LocalPlayer.Instance.ActiveInTournament ? tournyText : baseText;
        }
        
        if(m_premiumCoinCount != null)
        {
            m_premiumCoinCount.color = LocalPlayer.Instance.ActiveInTournament ? tournyText : baseText;
        }
    }

    void HideTournamentButtons()
    {
        if(m_leaderboardTourny)
        {
            // Both buttons are shown only while the player is in a tournament.
            m_leaderboardTourny.gameObject.SetActive(LocalPlayer.Instance.ActiveInTournament);
        }

        if(m_rewardsTourny)
        {
            m_rewardsTourny.gameObject.SetActive(LocalPlayer.Instance.ActiveInTournament);
        }
    }
}

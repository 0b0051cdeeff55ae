/*
 * Runs the crate-opening sequence for the first crate in GameAppStateManager's crate list, and
 * keeps itself across scene loads. LoadData hides the current front-end screen, disables the
 * camera's Physics2DRaycaster and fills the cached cards. OnTap then calls ShowLoot once, which
 * activates one card per item and plays the open animation. Touch and Reveal handle per-card
 * events, and Reveal counts reveals in m_current until every item is shown. Confirm presses award
 * prestige, pop the crate, and then load the next crate, step through tournament rewards, or call
 * EndAnimation to restore input, raycaster and screens.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class LootManager : MonoBehaviour {
    public PrestigeGiver prestigeGiver;
    public TournamentPrestigeGiver tournament_PrestigeGiver;
    public TournamentGemGiver tournament_GemGiver;

    public GameObject infoCanvas;
    public GameObject rarityPrefab;
    /// <summary>
    /// The rarity overlay currently on screen, if any; ShowRarityAnim replaces it and
    /// DestroyRarityAnim removes it.
    /// </summary>
    private GameObject rarityAnim;

    /// <summary>
    /// True from the start of ShowRarityAnim until DestroyRarityAnim runs, the span during which
    /// input is switched off for the overlay.
    /// </summary>
    [HideInInspector]
    public bool animActive = false;

    // our crate screen
    private Canvas m_fadeCanvas;
    private Animator m_crateAnimator;
    private Animator m_fireAnimator;
    private GameObject m_crateHolder;
    private GameObject m_crateController;
    private GameObject m_crate;
    private GameObject m_crateItemHolder;
    /// <summary>
    /// Cards in sibling order; card i shows item i of the crate, so a crate must not list more
    /// items than there are cards.
    /// </summary>
    private CrateCard[] m_cards;

    private Button m_confirmButton;
    private TutorialCrate m_crateTutorial;

    /// <summary>
    /// Number of cards revealed for the current crate; ShowLoot resets it and Reveal compares it
    /// with the item count.
    /// </summary>
    private int m_current = 0; 
	private TournamentReward m_rewardHolder;
	private TournamentTuning m_tournament;
    private CrateScreen m_crateScreen;
    /// <summary>
    /// Raycaster state before the first crate of a chain; EndAnimation restores it.
    /// </summary>
    private bool m_isRaycasterEnable;
    /// <summary>
    /// Prestige tokens held back until the first confirm press after all cards are revealed; zero
    /// means the next press moves on.
    /// </summary>
    private long m_tokensToAward = 0;
    private bool m_initialized = false; //used to check if LM is loaded

    /// <summary>
    /// Set from LoadData's argument and kept for chained crates, unlike m_isTournamentReward, which
    /// is decided per crate from its anim id.
    /// </summary>
    private bool m_isTournamentRewards;
    private int m_tournamentRank;
	/// <summary>
	/// Each is set once its tournament reward has been given, so repeated PlayTournamentRewardsAnim
	/// calls advance to the next stage; reset in LoadData for tournament crates.
	/// </summary>
	private bool m_awardedGems = false;
	private bool m_awardedPrestige = false;
	public bool m_isTournamentReward;

    public bool Initialized { get { return m_initialized; } }
	#region VanModule Icons!
    private VanModuleIcons m_icons;
    private CrateAssets m_crateIcons;
    /// <summary>
    /// Player's prestige tokens when the crate was loaded, used as the starting count for the
    /// prestige giver.
    /// </summary>
    private long m_currentPrestigeTokens;
    /// <summary>
    /// Lets OnTap open each loaded crate only once.
    /// </summary>
    private bool m_firstTap;
    /// <summary>
    /// Records which overlay screens HideCurrentScreen closed, so ShowCurrentScreen reopens the
    /// same ones.
    /// </summary>
    private bool m_isAtCrateInfo;
    private bool m_isAtCrateStore;
    private bool m_isAtCalendar;
    /// <summary>
    /// Icons load in the background, so GetVanModuleIconById returns null until LoadAsync finishes.
    /// Cards are sorted by sibling index so m_cards[i] follows hierarchy order, and all start
    /// hidden until ShowLoot. Clearing listeners before adding one leaves a single dismiss handler.
    /// </summary>
    private void Awake() {
        StartCoroutine(LoadAsync());
        DontDestroyOnLoad(this.gameObject);

        m_crateScreen = transform.Find("FadeCanvas").GetComponent<CrateScreen>();

        m_crateTutorial = this.gameObject.AddComponent<TutorialCrate>();
        m_crateTutorial.m_lootManager = this;

        m_fadeCanvas = transform.Find("FadeCanvas").GetComponent<Canvas>();
        m_crateHolder = transform.Find("Crate").gameObject;
        m_crateController = transform.Find("Crate/crate_controller").gameObject;
        m_crate = transform.Find("Crate/crate_controller/crate").gameObject;
        m_crateAnimator = m_crate.GetComponent<Animator>();

        m_crateAnimator.enabled = true;
        if (m_crateAnimator.isInitialized) {
            m_crateAnimator.SetTrigger("reset");
}
        m_fireAnimator = m_crate.transform.Find("inside").GetComponent<Animator>();

        m_crateItemHolder = transform.Find("Crate/crate_objects").gameObject;
        m_cards = m_crateItemHolder.gameObject.GetComponentsInChildren<CrateCard>(true).OrderBy(x => x.transform.GetSiblingIndex()).ToArray();
        for (int i = 0; i < m_cards.Length; i++) {
            m_cards[i].gameObject.SetActive(false);
        }

        m_confirmButton = transform.Find("InfoCanvas/confirm_button").GetComponent<Button>();
        m_confirmButton.onClick.RemoveAllListeners();
        m_confirmButton.onClick.AddListener(() => {
            OnClickDismiss();
        });
        // The confirm button stays hidden until Reveal has counted every card.
        SetDismissEnable(false);
        m_initialized = true;
    }

    public Sprite GetVanModuleIconById(string id) {
        if(m_icons != null){
            return m_icons.GetSprite(id);
        }
        return null;
    }
    public CrateIcons GetCrateArtById(string id) {
        if (m_crateIcons != null) {
            return m_crateIcons.GetCrateArtById(id);
        }
        return null;
    }
    public CrateAssets CrateIcons {
        get { return m_crateIcons; }
    }
    private void OnDestroy() {
        if (m_icons != null) {
            Destroy(m_icons.gameObject);
        }
    }
    /// <summary>
    /// Loads the two prefabs one after the other, polling once per frame, and instantiates each as
    /// a child of this object; m_crateIcons is set only after both finish.
    /// </summary>
    private IEnumerator LoadAsync() {
        ResourceRequest req = Resources.LoadAsync<GameObject>("survivor_hero_poses");
        while(!req.isDone) {
            yield return null;
        }
        GameObject temp = (GameObject)req.asset;
        temp = Instantiate(temp);
        temp.transform.parent = transform;
        m_icons = temp.GetComponent<VanModuleIcons>();
        m_icons.Initialize();

        req = Resources.LoadAsync<GameObject>("crate_icons");
        while (!req.isDone) {
            yield return null;
        }
        temp = (GameObject)req.asset;
        temp = Instantiate(temp);
        temp.transform.parent = transform;
        m_crateIcons = temp.GetComponent<CrateAssets>();
    }

	// module icons are the characters. story character is always assumed
    #endregion    
    public void LoadData(bool isTournamentRewards = false, int rank = 0) {
        if (!GameAppStateManager.Instance.m_crate.HasSurvivors) {
            return;
        }

        m_isTournamentRewards = isTournamentRewards;
        m_tournamentRank = rank;

        infoCanvas.GetComponent<Canvas>().worldCamera = Camera.main;

        bool isNextCrate = GameAppStateManager.Instance.IsShowingCrate;
        GameAppStateManager.Instance.IsShowingCrate = true;

        if (!isNextCrate) {
            HideCurrentScreen();
        }
        
        m_currentPrestigeTokens = LocalPlayer.Instance.prestigeTokens;
        if (!isNextCrate) {
            m_isRaycasterEnable = Camera.main.GetComponent<Physics2DRaycaster>().enabled;
        }
        Camera.main.GetComponent<Physics2DRaycaster>().enabled = false;

		// On iPad over the base or tournaments screen, the crate is shown at 0.7 scale; otherwise
		// it is shown at 0.9.
		if(TransistionEditor.Instance.IsIPad && (ScreenUtils.IsScreen("base_screen") ||
			ScreenUtils.IsScreen("tournaments_screen"))){
			m_crateHolder.transform.localScale = Vector3.one*0.7f;
		}
		else{
			m_crateHolder.transform.localScale = Vector3.one*0.9f;
		}

        m_firstTap = true;
        m_crateScreen.ShowOpenCrate();
        
        m_fadeCanvas.worldCamera = Camera.main;

        if(GameAppStateManager.Instance.m_crate.CrateList.Count == 0) {
            Debug.LogError("No crate data found!");
            return;
        }
        // m_crateIcons must be loaded by now.
        Crate crate = GameAppStateManager.Instance.m_crate.CrateList[0];
        CrateIcons crateIcons = m_crateIcons.GetCrateArtById(crate.anim);
        // Tournament-reward crates keep their existing sprites and do not activate the crate
        // object; instead they reset the reward stage flags.
        m_isTournamentReward = crate.anim == "TournyReward";
        
        
        if(!m_isTournamentReward) {
            m_crate.transform.Find("crate_0").GetComponent<SpriteRenderer>().sprite = crateIcons.m_right;
            m_crate.transform.Find("crate_1").GetComponent<SpriteRenderer>().sprite = crateIcons.m_back;
            m_crate.transform.Find("crate_2").GetComponent<SpriteRenderer>().sprite = crateIcons.m_left;
            m_crate.transform.Find("crate_3").GetComponent<SpriteRenderer>().sprite = crateIcons.m_top;
        }
        
        
        


        // Each card gets the item count and a 1-based number from its sibling index, which Touch
        // turns back into an item index. The cards stay inactive here; ShowLoot activates them.
        for (int i = 0; i < crate.itemList.Count; i++) {
            string survivorId = crate.itemList[i].id;
            int survivorCount = crate.itemList[i].count;
            bool unlocked = crate.itemList[i].unlocked;
            Sprite sprite = GetVanModuleIconById(survivorId);
            Rarity rarity = LocalPlayer.Instance.survivors[survivorId].rarity;
            CrateCard card = m_cards[i];
            card.Init();
            card.SetCard(survivorId, crate.itemList.Count, card.transform.GetSiblingIndex() + 1,
                                                     rarity, sprite, survivorCount, unlocked);

            Debug.Log("crate: " + survivorId + " x" + survivorCount + " " + rarity + " " + unlocked);
        }
        m_crateHolder.SetActive(true);
        m_crateController.SetActive(true);
        if(!m_isTournamentReward) {
            m_crate.SetActive(true);
        }
        else {
            m_awardedGems = false;
            m_awardedPrestige = false;
        }

        GameAppStateManager.Instance.m_gameEvent.OnFrontEndMenu(GameEvent.FEScreen.Crate, true);

        m_crateTutorial.ShowCrate();
    }

	// function gets called through the crate collision
	// it was handling multiple taps registered at the same time.
	// now it will only trigger one tap until the ShowLoot() code gets hit
	// so OnTap() can get called whenever and wherever and it still only triggers a tap once (crate is opened)
    public void OnTap() {
        if(m_firstTap) {
            m_crateTutorial.HideTutorialElements();
            ShowLoot();
            m_firstTap = false;
        }
    }

    public void ShowLoot() {

        if(GameAppStateManager.Instance.m_crate.CrateList.Count == 0) {
            Debug.LogError("No crate data found!");
            return;
        }

		
        Crate crate = GameAppStateManager.Instance.m_crate.CrateList[0];
        // Example: 3 items and 5 cards activate cards 0 to 2 and leave 3 and 4 hidden.
        for (int i = 0; i < m_cards.Length; i++) {
            bool hasItem = i < crate.itemList.Count;
            m_cards[i].gameObject.SetActive(hasItem);
        }

        m_crateAnimator.SetTrigger("tap");
		m_crateAnimator.SetBool("uncommon", true); // hardcoded because there is not data to show a specific star.
		m_fireAnimator.SetTrigger("tap");
		SoundManager.Instance.PlaySfxUI(SfxUIEvent.Crate_Unpack);
        MessengerManager.OnCrateTap(crate.anim);
        var customParams = new System.Collections.Generic.Dictionary<string, object>();
        customParams.Add("crate", crate.anim);
        AnalyticsManager.Instance.CustomEvent ("crate_open", customParams);

        GameAppStateManager.Instance.m_gameEvent.OnFrontEndMenu(GameEvent.FEScreen.Crate, true);

		// Reveal counts up from zero for this crate.
		m_current = 0;
    }

    public void MoveFinished(int cardNumber) {
        m_crateTutorial.ShowCard();
    }

    /// <summary>
    /// Forwards the card number and the crate's item count to the game event CrateReveal.
    /// </summary>
    public void MoveBegin(int cardNumber) {
        if (GameAppStateManager.Instance.m_crate.CrateList.Count == 0) {
            Debug.LogError("No crate data found!");
            return;
        }

        Crate crate = GameAppStateManager.Instance.m_crate.CrateList[0];
        GameAppStateManager.Instance.m_gameEvent.CrateReveal(cardNumber, crate.itemList.Count);
    }

    /// <summary>
    /// cardNumber is 1-based; an out-of-range number only hides the tutorial card hint.
    /// </summary>
    public void Touch(int cardNumber) {
        if(GameAppStateManager.Instance.m_crate.CrateList.Count == 0) {
            Debug.LogError("No crate data found!");
            return;
        }

        Crate crate = GameAppStateManager.Instance.m_crate.CrateList[0];
        int index = cardNumber - 1;

        m_crateTutorial.HideCard();

        if (index < 0 || index >= crate.itemList.Count) {
            return;
        }

        CrateItemData reward = crate.itemList[index];
        Rarity rarity = LocalPlayer.Instance.survivors[reward.id].rarity;

        // SuperRare and Epic get the overlay and their reward sound whether or not they are
        // unlocked. Lower rarities play only the tap sound when not unlocked, and their reward
        // sound when unlocked. Example: a locked Rare plays Crate_Card_Tap and returns.
        if (rarity == Rarity.SuperRare || rarity == Rarity.Epic) {
            StartCoroutine(ShowRarityAnim(reward.id));
        }
        else {
            if (!reward.unlocked) {
                SoundManager.Instance.PlaySfxUI(SfxUIEvent.Crate_Card_Tap);
                return;
            }
        }

		switch (rarity) {
		case Rarity.Epic:
			SoundManager.Instance.PlaySfxUI (SfxUIEvent.Crate_Reward_Epic);
			break;
		case Rarity.SuperRare:
			SoundManager.Instance.PlaySfxUI (SfxUIEvent.Crate_Reward_Super_Rare);
			break;
		case Rarity.Rare:
			SoundManager.Instance.PlaySfxUI (SfxUIEvent.Crate_Reward_Rare);
			break;
		case Rarity.Uncommon:
			SoundManager.Instance.PlaySfxUI (SfxUIEvent.Crate_Reward_Uncommon);
			break;
		case Rarity.Common:
			SoundManager.Instance.PlaySfxUI (SfxUIEvent.Crate_Reward_Common);
			break;
		}
    }

	// this is when a reward is revealed - this function gets called from the animation event CardFinish
    public void Reveal(int cardNumber) {
        if(GameAppStateManager.Instance.m_crate.CrateList.Count == 0) {
            Debug.LogError("No crate data found!");
            return;
        }

        // Example: with 3 items, the third Reveal makes m_current 3, stores the crate's prestige
        // tokens for the confirm press, and passes the last item to the tutorial. Unless the
        // tutorial arrow is showing, auto play pops the crate and closes the screen after 2
        // seconds; otherwise the confirm button appears.
        m_current++;
        Crate crate = GameAppStateManager.Instance.m_crate.CrateList[0];
        if (m_current == crate.itemList.Count) {
            m_tokensToAward = crate.prestigeTokens;
            m_crateTutorial.CrateOpen(crate.itemList[crate.itemList.Count-1]);
            if (!m_crateTutorial.ShouldShowArrow) {
                if(LocalPlayer.Instance.isOnRun && AIManager.Instance.AutoPlayPlusActive)
                {
                    GameAppStateManager.Instance.m_crate.PopCrate();
                    Invoke("AutoDismissScreen", 2f);
                }
                else
                    SetDismissEnable(true);
            }
        }
    }

    /// <summary>
    /// Sets exactly one rarity bool true and the other four false.
    /// </summary>
    private void SetRarity(Rarity rarity) {
		m_crateAnimator.SetBool("common", rarity == Rarity.Common);
		m_crateAnimator.SetBool("uncommon", rarity == Rarity.Uncommon);
		m_crateAnimator.SetBool("rare", rarity == Rarity.Rare);
		m_crateAnimator.SetBool("superrare", rarity == Rarity.SuperRare);
		m_crateAnimator.SetBool("epic", rarity == Rarity.Epic);
	}

    // controls single tap from crate card screen back to main menu
    private void OnClickDismiss() {
        SoundManager.Instance.PlaySfxUI(SfxUIEvent.Main_Menu_Buttonpress);
        DismissCrate();
    }

    /// <summary>
    /// Returns before Awake has finished wiring everything. Otherwise clears crate data and hides
    /// the crate, prestige giver, open-crate screen and confirm button.
    /// </summary>
    public void DismissScreen() {

        if (!Initialized){
            return;
        }
        GameAppStateManager.Instance.m_crate.Reset();
        m_crateTutorial.HideTutorialElements();
        ResetCrate();
        prestigeGiver.Dismiss();
        m_crateScreen.HideOpenCrate();
        SetDismissEnable(false);
        HideCurrentScreen();
    }
    // Auto play's close: ends the animation too, so the crate flag, input and raycaster come back.
    // DismissScreen stays without it for Relaunch, as EndAnimation relaunches when offline.
    private void AutoDismissScreen() {
        DismissScreen();
        EndAnimation();
    }
    /// <summary>
    /// Hides every card and crate object, and sends reset triggers only to animators that are
    /// initialized.
    /// </summary>
    private void ResetCrate() {
        foreach (var card in m_cards) {
            card.gameObject.SetActive(false);
        }
        m_crateHolder.SetActive(false);
        m_crateController.SetActive(false);
        m_crate.SetActive(false);
        if (m_crateAnimator.isInitialized) {
            m_crateAnimator.SetTrigger("reset");
        }
        if (m_fireAnimator.isInitialized){
			m_fireAnimator.SetTrigger("reset");
		}
    }
    
    /// <summary>
    /// When tokens are due, each crate takes two presses. The first hides the crate and starts the
    /// prestige giver, with the button still shown. With m_tokensToAward now 0, the second press
    /// dismisses the giver and moves on.
    /// </summary>
    private void DismissCrate() {
        m_crateTutorial.HideTutorialElements();
        ResetCrate();

        if (m_tokensToAward > 0) {
            SetDismissEnable(true);
            prestigeGiver.Give(m_currentPrestigeTokens, m_tokensToAward);
            m_tokensToAward = 0;
        }
        else {
            prestigeGiver.Dismiss();
            DismissCrateTab();
        }
    }

	#region When you close crate...the game naturally does stuff!

	[ContextMenu("Dismiss")]
    private void DismissCrateTab() {
        SetDismissEnable(false);
        m_crateScreen.HideOpenCrate();
        if (GameAppStateManager.Instance.m_crate.CrateList.Count > 0) {
            // remove the crate from the list
            GameAppStateManager.Instance.m_crate.PopCrate();
        }
        if (GameAppStateManager.Instance.m_crate.CrateList.Count > 0) {
            LoadData(m_isTournamentRewards, m_tournamentRank);
        }
        else {
            if (m_isTournamentRewards) {
                PlayTournamentRewardsAnim();
            }
            else {
                EndAnimation();
            }
        }
    }

	// The only non-assumed here is that the rewards are cast on the map <0, 1, 2, 3, 4> = <best ... okay/bad >
    private void PlayTournamentRewardsAnim() {
        SetDismissEnable(true);
        long prestigeCount = 0;
        long gemCount = 0;

		// m_tournamentRank indexes the rewards array directly, so it must be within its range.
		m_rewardHolder = TuningManager.Instance.tournamentTuning.rewards[m_tournamentRank];
		prestigeCount = m_rewardHolder.prestigeCount;
		gemCount = m_rewardHolder.premiumCount;

        // Each confirm press returns here through DismissCrate and DismissCrateTab while the list
        // is empty, advancing one stage: prestige, then gems, then the end. Example: with both
        // counts above zero, the call that closes the last crate gives prestige, the next press
        // gives gems, and the one after ends. A zero count skips its stage.
        if (prestigeCount > 0 && m_awardedPrestige == false) {
			tournament_PrestigeGiver.Give(m_currentPrestigeTokens, prestigeCount);
            m_awardedPrestige = true;
        }
        else if(gemCount > 0 && m_awardedGems == false){
            tournament_PrestigeGiver.Dismiss();
            tournament_GemGiver.Give(LocalPlayer.Instance.premiumCurrency, gemCount);
            m_awardedGems = true;
        }
        else {
            SetDismissEnable(false);
            tournament_PrestigeGiver.Dismiss();
            tournament_GemGiver.Dismiss();
            EndAnimation();
        }

    }

    /// <summary>
    /// Undoes LoadData's changes: clears crate data and the showing flag, re-enables input and
    /// restores the raycaster state saved by the first LoadData. Offline, it clears InfoCanvas
    /// popups, keeps screens hidden and relaunches instead of reopening them.
    /// </summary>
    private void EndAnimation() {
        if(TutorialManager.Instance){
			TutorialManager.Instance.ReadyTeam();
		}
        GameAppStateManager.Instance.m_crate.Reset();
		GameAppStateManager.Instance.IsShowingCrate = false;
		GameAppStateManager.Instance.m_gameEvent.OnFrontEndMenu(GameEvent.FEScreen.Crate, false);
        GameAppStateManager.Instance.m_input.SetInputEnabled(true);
        Physics2DRaycaster raycaster = Camera.main.GetComponent<Physics2DRaycaster>();
        if (raycaster) {
            raycaster.enabled = m_isRaycasterEnable;
        }

        if(Playground.App.Manager.IsOnline) {
            ShowCurrentScreen();
        }
        else {
            ClearTutorialPopups();
            HideCurrentScreen();
            GameAppStateManager.Instance.Relaunch();
        }

		// Registers the back-button handler that matches whether the crate store is on.
		if(AndroidBackButton.Instance.CheckCrateStoreOn()){
			AndroidBackButton.Instance.Register_DismissScreen();
		}
		else{
			AndroidBackButton.Instance.Register_ShowExitGamePrompt();
		}
    }
    /// <summary>
    /// Deactivates every active direct child of InfoCanvas, including confirm_button, and logs how
    /// many it turned off.
    /// </summary>
    private void ClearTutorialPopups() {
        int count = 0;
        Transform infoCanvas = transform.Find("InfoCanvas");
        if(infoCanvas) {
            foreach (Transform child in infoCanvas) {
                if (child.gameObject.activeSelf) {
                    count++;
                    child.gameObject.SetActive(false);
                }
            }
        }
        Debug.Log("disabled: " + count + " objects");
    }
    public void SetDismissEnable(bool enable) {
        m_confirmButton.gameObject.SetActive(enable);
    }

	#endregion

	#region BLURRY BACKGROUND SCREEN TUNING
    /// <summary>
    /// Records and hides whichever of the crate info, crate store and daily screens are open. If
    /// any was open, the base or tournaments screen is neither blurred nor hidden. Example: from
    /// the crate store, only the store is hidden, and ShowCurrentScreen later reactivates just the
    /// store.
    /// </summary>
    private void HideCurrentScreen() {
        m_isAtCrateInfo = OpenFrontEndScreen.Instance.IsScreenOpen("Screen_CrateInfo");
        if (m_isAtCrateInfo) {
            OpenFrontEndScreen.Instance.transform.Find("Screen_CrateInfo").gameObject.SetActive(false);
        }

        m_isAtCrateStore = OpenFrontEndScreen.Instance.IsScreenOpen("Screen_CrateStore");
        if (m_isAtCrateStore) {
            OpenFrontEndScreen.Instance.transform.Find("Screen_CrateStore").gameObject.SetActive(false);
        }
        
        

        m_isAtCalendar = OpenFrontEndScreen.Instance.IsScreenOpen("Screen_Daily");
        if(m_isAtCalendar) {
            OpenFrontEndScreen.Instance.transform.Find("Screen_Daily").gameObject.SetActive(false);
        }
        

        if (m_isAtCrateInfo || m_isAtCrateStore || m_isAtCalendar) {
            return;
        }

        if (ScreenUtils.IsScreen("base_screen") ||
            ScreenUtils.IsScreen("tournaments_screen")
            ) {
            CameraManager.Instance.BlurOn(0);
            OpenFrontEndScreen.Instance.m_mainScreen.Hide();
        }
    }

    private void ShowCurrentScreen() {
        if(m_isAtCrateStore) {
            OpenFrontEndScreen.Instance.transform.Find("Screen_CrateStore").gameObject.SetActive(true);
        }
        if (m_isAtCrateInfo) {
            OpenFrontEndScreen.Instance.transform.Find("Screen_CrateInfo").gameObject.SetActive(true);
        }
        

        if (m_isAtCalendar) {
            OpenFrontEndScreen.Instance.transform.Find("Screen_Daily").gameObject.SetActive(true);
        }


        if (m_isAtCrateInfo || m_isAtCrateStore || m_isAtCalendar) {
            return;
        }

        if (ScreenUtils.IsScreen("base_screen") ||
            ScreenUtils.IsScreen("tournaments_screen")
            ) {
            CameraManager.Instance.BlurOff(0);
            OpenFrontEndScreen.Instance.m_mainScreen.Show();
        }
    }
	#endregion
    

    /// <summary>
    /// Input stays off for the whole overlay. The wait uses real time, so it runs even with
    /// timeScale at zero. Cancelling the pending DestroyRarityAnim stops an earlier overlay's timer
    /// from removing this one and re-enabling input early.
    /// </summary>
    private IEnumerator ShowRarityAnim(string survivorId) {
        animActive = true;
        GameAppStateManager.Instance.m_input.SetInputEnabled(false);
		yield return new WaitForSecondsRealtime(0.9f);
        if(rarityAnim != null) {
            Destroy(rarityAnim);
        }

        CancelInvoke("DestroyRarityAnim");
        rarityAnim = GameObject.Instantiate(rarityPrefab);
        // The title text comes from the rarity's id looked up with a "$" prefix; the info line
        // formats the survivor's upper-cased name.
        rarityAnim.transform.Find("ability_title").GetComponent<Text>().text = TextTableManager.Instance.GetText(
            "$"+TuningManager.Instance.rarityTuning.ids[LocalPlayer.Instance.survivors[survivorId].rarity], string.Empty
            );
        rarityAnim.transform.Find("ability_info").GetComponent<Text>().text = string.Format(
            TextTableManager.Instance.GetText("$survivor_obtained", string.Empty), LocalPlayer.Instance.survivors[survivorId].name.ToUpper());
        rarityAnim.transform.Find("ability_image").GetComponent<Image>().sprite = GetVanModuleIconById(survivorId);
        Invoke("DestroyRarityAnim", 1.3f);
    }

    /// <summary>
    /// Ends the overlay that ShowRarityAnim started and gives input back.
    /// </summary>
    private void DestroyRarityAnim() {
        animActive = false;
        Destroy(rarityAnim);
        GameAppStateManager.Instance.m_input.SetInputEnabled(true);
    }
}

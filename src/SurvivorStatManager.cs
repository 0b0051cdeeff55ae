/*
 * Drives the survivor book screen. On enable it moves the canvas to a crate sorting layer when the
 * crate holds survivors, looks up its UI children by path once, and picks the top-ranked survivor.
 * SelectSurvivor and UpdateUI both lead into UpdateStats, which reads the survivor's player data
 * and tuning and writes names, stats, rank stars, ability panels and button states. The four
 * upgrade buttons each send a server request, guard against repeat clicks with their own waiting
 * flag, and refresh the UI from the reply. Tutorial hooks switch buttons and panels on and off
 * around the first purchase.
 */
using System;
using System.Linq;
using MsgPack;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Many fields are only assigned inside Initialize, so methods that use them expect Initialize to
/// have run first.
/// </summary>
public class SurvivorStatManager : MonoBehaviour {
	/// <summary>
	/// Set true at the end of Initialize so the path lookups and listener wiring run only once per
	/// component, while the crate check above that point runs on every call.
	/// </summary>
	bool m_initialized;
	public Canvas m_canvas;
	public GameObject m_prestigeHolder;
	public GameObject m_gemsHolder;
	public GameObject m_gunUpgradePrefab;
	/// <summary>
	/// Created from m_gunUpgradePrefab after a successful rank upgrade; OnDisable and
	/// DestroyUpgradeAnim destroy it.
	/// </summary>
	GameObject m_gunUpgradeAnim;
	public UpgradableGun m_gunImg;
	/// <summary>
	/// True while the screen is shown as a crate reward; it disables every purchase in UpdateStats,
	/// hides the bottom panel and selects the crate sorting layers.
	/// </summary>
	bool m_crateSetup;

	public string CurrentID { get { return m_currentID; } }

	static SurvivorStatManager _instance;
	/// <summary>
	/// Found with FindObjectOfType on first access and cached; it stays null if no such component
	/// is in the scene, and Unity's overloaded null check makes a destroyed instance be searched
	/// for again.
	/// </summary>
	public static SurvivorStatManager Instance {
		get {
			if (_instance == null)
				_instance = FindObjectOfType<SurvivorStatManager>();

			return _instance;
		}
	}

	/// <summary>
	/// Id of the survivor being shown. Initialize sets it to the first entry of
	/// SurvivorSort.RankSurvivors, and SelectSurvivor replaces it only with a non-empty id.
	/// </summary>
	string m_currentID = null;
	PortraitViewer m_portraitViewer;
	ItemIconFinder m_itemiconFinder;
	/// <summary>
	/// Put on the survivor token when the survivor is locked; it stays null if no ShaderLoader is
	/// found.
	/// </summary>
	Material m_silhouette;

	Text m_uiSurvivorName;
	Text m_uiSurvivorTag;
	Text m_statGunAmmo;
	Text m_statReloadRate;
	Text m_statFireRate;
	Text m_statCriticalChance;
	Text m_statCriticalDamage;
	Image m_bgToken;
	Image m_survivorToken;
	AbilityPanel m_levelPanel;
	AbilityPanel m_activePanel;
	AbilityPanel m_passivePanel;

	Transform m_portraitAnchor;
	Image m_bgSurvivorFrame;

	Text m_uiRankProgressText;
	Slider m_progressNextRank;
	public Text m_uiRankUpgradeBenefit;
	/// <summary>
	/// Ordered by sibling index so that index i is the i-th star, which UpdateStats compares with
	/// the rank level.
	/// </summary>
	Image[] m_rankStars;
	public Sprite m_activeRank;
	public Sprite m_inactiveRank;
	public Color m_survivorRankColor = Color.green;
	Text m_uiCurrentDamage;
	Text m_uiDamageMultiplier;
	public Text m_rankEffect;
	public Button m_rankButton;
	ButtonDisable m_rankButtonDisable;
	Transform m_rankBadge;

	/// <summary>
	/// Initialize must run before anything else because the panel and button fields used below are
	/// only assigned there on the first enable.
	/// </summary>
	void OnEnable() {
		Initialize();

		// With a book object, the screen opens through the book animation and OnBookOpened shows
		// the upgrade screen afterwards; without one, the upgrade screen can be shown straight
		// away.
		if (m_book != null) {
			m_book.SetActive(true);
			var animator = m_book.GetComponent<Animator>();
			animator.SetTrigger("open_book");
		}
		else if (m_showScreenOnEnable) {
			m_upgradeScreen.SetActive(true);
		}
		
		bool bookTutorialDone = TutorialSurvivorBook.HasFinishedBookTutorial();
		// The bottom panel appears only once the book tutorial is finished, and never in the crate
		// reward view.
		m_bottomPanel.SetActive(bookTutorialDone && !m_crateSetup);
		m_backButton.gameObject.SetActive(bookTutorialDone || !TutorialManager.Instance.PrestigeDone);

		ShowBackArrow(false);
		// Only show the back arrow after manters tutorial, because the (A) controller button is wrong
		if (!TutorialManager.Instance.PrestigeDone) {
			// Invoke looks the method up by name, so renaming ShowBackArrowDelayed stops the arrow
			// from appearing after two seconds without any compile error.
			Invoke("ShowBackArrowDelayed", 2f);
		}

		// Make sure panels are showing the right things... For crate that's the skills panel
		// But for front end screen we want it the other way around
		if ((!m_crateSetup && !m_skillsPanel.activeSelf) || (m_crateSetup && m_skillsPanel.activeSelf))
			OnToggleClick();

		// Subscribed here and removed in OnDisable so that player data changes refresh the stats
		// only while the screen is enabled, with one handler per enable.
		LocalPlayer.Instance.OnLocalPlayerUpdated += UpdateUI;

		// Make sure the tutorial pointers no not stick around
		if (!bookTutorialDone && !TutorialManager.Instance.PrestigeDone) {
			TutorialManager.Instance.m_restore.Clear();
		}

		// Tells the game event system the survivor book is open; OnDisable sends the matching
		// false.
		GameAppStateManager.Instance.m_gameEvent.OnFrontEndMenu(GameEvent.FEScreen.SurvivorBook, true);

		AnalyticsManager.Instance.CustomEvent("openedSurvivorScreen");
	}
	/// <summary>
	/// Undoes OnEnable: hides the upgrade screen and portrait, turns grayscale off, unsubscribes
	/// UpdateUI and destroys any leftover gun upgrade animation. The null checks on CameraManager
	/// and GameAppStateManager let this run even when those managers are already gone.
	/// </summary>
	void OnDisable() {
		if (m_upgradeScreen != null) {
			m_upgradeScreen.SetActive(false);
		}

		if (m_portraitViewer != null && m_portraitAnchor != null)
			m_portraitViewer.HidePortrait(m_portraitAnchor.transform);
		
		if (CameraManager.Instance != null)
			CameraManager.Instance.SetGrayscaleActive(false);
			
		LocalPlayer.Instance.OnLocalPlayerUpdated -= UpdateUI;

		if(GameAppStateManager.Instance)
		{
			GameAppStateManager.Instance.m_gameEvent.OnFrontEndMenu(GameEvent.FEScreen.SurvivorBook, false);
		}

		if(m_gunUpgradeAnim != null)
		{
			Destroy(m_gunUpgradeAnim);
		}
	}

	/// <summary>
	/// Each call re-checks the crate for survivors and sets the canvas sorting and holders. The
	/// rest runs once and resolves UI children by fixed hierarchy paths, so renaming a child in the
	/// prefab makes Find return null and the GetComponent call after it throw.
	/// </summary>
	void Initialize() {
		// Set up for using the screen for the crate reward
		if (GameAppStateManager.Instance.m_crate.HasSurvivors) {
			// Move the survivor book to the crate canvas - hardcoded sortingLayer but it's probably fine
			m_canvas.overrideSorting = true;
			// Override sorting lifts the book onto the crate layer; the else branch turns it off
			// again so the front-end view uses the canvas's normal order.
			m_canvas.sortingLayerName = "ui_book_override";
			m_crateSetup = true;
		}
		else {
			m_canvas.overrideSorting = false;
			m_crateSetup = false;
		}
		// The prestige and gem counters are hidden in the crate view.
		m_prestigeHolder.SetActive(!m_crateSetup);
		m_gemsHolder.SetActive(!m_crateSetup);

		// Initilise the screen only once
		if (m_initialized)
			return;

		var shaderLoader = FindObjectOfType<ShaderLoader>();
		if (shaderLoader) {
			m_silhouette = shaderLoader.m_silhouette;
		}

		// Root for most later lookups; the skills, bio, survivor and stats panels all sit under
		// it.
		var surivorPanel = m_upgradeScreen.transform.Find("survivor_book_panel/book_panel");

		m_skillsPanel = surivorPanel.Find("skills_panel").gameObject;
		m_bioPanel = surivorPanel.Find("bio_panel").gameObject;
		m_bioText = m_bioPanel.transform.Find("bio_body").GetComponent<Text>();

		m_bioPanel.transform.Find("bio_heading").GetComponent<Text>().text = TextTableManager.Instance.GetText("$bio_title");

		// The lock image is optional; UpdateStats only toggles it when it was found.
		Transform lockedImage = m_upgradeScreen.transform.Find("LockImage");
		if (lockedImage != null) {
			lockedSurvivorImage = lockedImage.gameObject;
		}

		var _survivorPanel = surivorPanel.Find("survivor_panel");
		m_uiSurvivorName = _survivorPanel.Find("bg/frame_bg/name").GetComponent<Text>();
		// Forces normal font style on the name label whatever the prefab sets.
		m_uiSurvivorName.fontStyle = FontStyle.Normal;
		m_uiSurvivorTag = _survivorPanel.Find("bg/frame_bg/survivor_tag").GetComponent<Text>();
		
		m_portraitAnchor = _survivorPanel.Find("bg/frame_bg/portrait_anchor");

		m_bgToken = _survivorPanel.Find("bg/manual_panel/token_bg").GetComponent<Image>();
		m_survivorToken = _survivorPanel.Find("bg/manual_panel/token_icon").GetComponent<Image>();
		m_bgSurvivorFrame = _survivorPanel.Find("bg/frame_bg").GetComponent<Image>();

		m_uiCurrentDamage = _survivorPanel.Find("bg/frame_bg/DMG_icon/Holder/DMG_text").GetComponent<Text>();
		m_uiDamageMultiplier = _survivorPanel.Find("bg/frame_bg/DMG_icon/Holder/DMG_mult").GetComponent<Text>();

		m_toggleButton = _survivorPanel.Find("bg/toggle_button").GetComponent<Button>();
		m_toggleButton.GetComponentInChildren<Text>().text = TextTableManager.Instance.GetText("$bio_button");
		// The toggle swaps between the skills and bio panels, and OnToggleClick also rewrites this
		// button's label.
		m_toggleButton.onClick.AddListener(() => {
			SoundManager.Instance.PlaySfxUI(SfxUIEvent.Upgrade_Screen_Upgrade_Press);
            TransistionEditor.Instance.ButtonPressed(m_toggleButton.gameObject);
			OnToggleClick();
		});

		var _statsPanel = surivorPanel.Find("stats_panel");
		m_statGunAmmo = _statsPanel.Find("ammo_count_value").GetComponent<Text>();
		m_statReloadRate = _statsPanel.Find("reload_rate_value").GetComponent<Text>();
		m_statFireRate = _statsPanel.Find("fire_rate_value").GetComponent<Text>();
		m_statCriticalChance = _statsPanel.Find("crit_chance_value").GetComponent<Text>();
		m_statCriticalDamage = _statsPanel.Find("crit_damage_value").GetComponent<Text>();

		// Setup abilities

		var skillsPanel = m_skillsPanel.transform;

		// Rank
		m_levelPanel = new AbilityPanel(skillsPanel, "level_panel", "SURVIVOR RANK", "IMPROVES BASE DMG");
		// Clearing first drops any listeners already on the button so that only the handler below
		// runs.
		m_levelPanel.m_upgradeButton.onClick.RemoveAllListeners();
		m_levelPanel.m_upgradeButton.onClick.AddListener(() => {
			SoundManager.Instance.PlaySfxUI(SfxUIEvent.Upgrade_Screen_Upgrade_Press);
            TransistionEditor.Instance.ButtonPressed(m_levelPanel.m_upgradeDecal.gameObject);
			TransistionEditor.Instance.ButtonPressed(m_levelPanel.m_upgradeButton.gameObject);
			OnLevelClick();
		});
		// The level panel keeps its badge and tints its icon with m_survivorRankColor, while the
		// active and passive panels below hide their decal and use a white icon.
		m_levelPanel.m_badge.gameObject.SetActive(true);
		m_levelPanel.m_icon.color = m_survivorRankColor;
		m_activePanel = new AbilityPanel(skillsPanel, "active_panel", "ACTIVE ABILITY", "");
		m_activePanel.m_upgradeButton.onClick.RemoveAllListeners();
		m_activePanel.m_upgradeButton.onClick.AddListener(() => {
			SoundManager.Instance.PlaySfxUI(SfxUIEvent.Upgrade_Screen_Upgrade_Press);
			TransistionEditor.Instance.ButtonPressed(m_activePanel.m_upgradeDecal.gameObject);
			TransistionEditor.Instance.ButtonPressed(m_activePanel.m_upgradeButton.gameObject);
			OnActiveClick();
		});
		m_activePanel.m_decal.gameObject.SetActive(false);
		m_activePanel.m_icon.color = Color.white;
		m_passivePanel = new AbilityPanel(skillsPanel, "passive_panel", "PASSIVE ABILITY", "");
		m_passivePanel.m_upgradeButton.onClick.RemoveAllListeners();
		m_passivePanel.m_upgradeButton.onClick.AddListener(() => {
			SoundManager.Instance.PlaySfxUI(SfxUIEvent.Upgrade_Screen_Upgrade_Press);
			TransistionEditor.Instance.ButtonPressed(m_passivePanel.m_upgradeDecal.gameObject);
			TransistionEditor.Instance.ButtonPressed(m_passivePanel.m_upgradeButton.gameObject);
			OnPassiveClick();
		});
		m_passivePanel.m_decal.gameObject.SetActive(false);
		m_passivePanel.m_icon.color = Color.white;

		m_starPanel = _survivorPanel.Find("bg/star_panel");
		m_manualPanel = _survivorPanel.Find("bg/manual_panel");
		m_progressNextRank = _survivorPanel.Find("bg/manual_panel/rank_slider").GetComponent<Slider>();
		m_uiRankProgressText = _survivorPanel.Find("bg/manual_panel/rank_slider/Fill Area/Text").GetComponent<Text>();
		// Sorting by sibling index keeps the star order matching the hierarchy, whatever order the
		// components come back in.
		m_rankStars = _survivorPanel.Find("bg/star_panel/star_lord").GetComponentsInChildren<Image>().OrderBy(x => x.transform.GetSiblingIndex()).ToArray();
		m_rankButton = _survivorPanel.Find("bg/star_panel/upgrade_rank_button").GetComponent<Button>();
		m_rankButtonDisable = m_rankButton.GetComponent<ButtonDisable>();
		m_rankButton.onClick.RemoveAllListeners();
		m_rankButton.onClick.AddListener(() => { 
			SoundManager.Instance.PlaySfxUI(SfxUIEvent.Upgrade_Screen_Upgrade_Press);
            TransistionEditor.Instance.ButtonPressed(m_rankButton.gameObject);
			OnRankClick();
		});
		
		// UpdateStats shows this badge exactly when the rank button is interactable.
		m_rankBadge = m_rankButton.transform.Find("Badge");

		// ColorBlock is a struct, so it is copied, edited and assigned back; the same white normal
		// and disabled colors go to all three ability buttons.
		var colorBlock = m_levelPanel.m_upgradeButton.colors;
		colorBlock.disabledColor = Color.white;
		colorBlock.normalColor = Color.white;
		m_levelPanel.m_upgradeButton.colors = colorBlock;
		m_activePanel.m_upgradeButton.colors = colorBlock;
		m_passivePanel.m_upgradeButton.colors = colorBlock;

		// PortraitViewer is optional; the portrait calls elsewhere check it for null.
		m_portraitViewer = GetComponent<PortraitViewer>();
		if (m_portraitViewer != null)
			m_portraitViewer.Initialize();

		if(m_itemiconFinder == null)
		{
			m_itemiconFinder = ItemIconFinder.Instance;
		}

		// The upgrade particle object starts hidden and is switched on after successful upgrades.
		Transform upgradePFX = surivorPanel.transform.Find("survivor_panel/bg/frame_bg/survivor_upgrade_pfx");
		if(upgradePFX)
		{
			m_upgradePFX = upgradePFX.gameObject;
			m_upgradePFX.SetActive(false);
		}
		// The default selection is the first survivor returned by RankSurvivors. A SurvivorSort
		// must exist under the parent, and First throws if the ranking is empty.
		SurvivorSort sort = transform.parent.GetComponentInChildren<SurvivorSort>();
		m_currentID = sort.RankSurvivors().First().Value.id;

		m_initialized = true;
	}

	/// <summary>
	/// Forces the scientist while prestige is done but the book tutorial is not. Returns early when
	/// the id is already shown unless a_forceSelect is set, and keeps the previous id when given
	/// null or empty. Example: with "scientist" shown, calling with "scientist" and no force
	/// returns before the portrait reloads.
	/// </summary>
	public void SelectSurvivor(string a_ID, bool a_forceSelect = false) {
		if (TutorialManager.Instance.PrestigeDone && !TutorialSurvivorBook.HasFinishedBookTutorial()) {
			a_ID = "scientist";
		}
		
		// Calling Initialize here lets SelectSurvivor run before the screen is first enabled.
		Initialize();

		if (m_currentID == a_ID && !a_forceSelect)
			return;

		if (a_ID != null && a_ID.Length > 0)
			m_currentID = a_ID;

		if (m_portraitViewer != null && m_portraitAnchor != null) {
			m_portraitViewer.HidePortrait(m_portraitAnchor);
			// The portrait is scaled to 100 times the anchor's local scale and drawn on a crate or
			// front-end sorting layer, to match the canvas set up in Initialize.
			m_portraitViewer.ShowPortrait(m_currentID, m_portraitAnchor.transform, 100f * m_portraitAnchor.transform.localScale, m_crateSetup ? "ui_book_override_puppets" : "ui_front_end_puppets");
		}

		// Uses m_currentID rather than a_ID, so a null or empty argument refreshes the survivor
		// already shown.
		UpdateStats(m_currentID);
	}

	public void UpdateUI() {
		UpdateStats(m_currentID);
	}

	/// <summary>
	/// Fills every stat, panel and button for one survivor from LocalPlayer data and TuningManager
	/// tuning; a null id returns without changing anything.
	/// </summary>
	public void UpdateStats(string a_ID) {
		if (a_ID == null)
			return;

		var survivorInfo = LocalPlayer.Instance.survivors[a_ID];
		var survivorTuning = TuningManager.Instance.survivorTuning[a_ID];
		var rarity = survivorTuning.rarity;

		var rarityColor = TuningManager.Instance.rarityTuning.GetColorForRarity(rarity);

		// Tuning set up
		m_bioText.text = TextTableManager.Instance.GetText(string.Format("$bio_{0}", a_ID));
		m_bgSurvivorFrame.color = rarityColor;
		m_bgToken.color = rarityColor;
		m_survivorToken.sprite = m_itemiconFinder.GetSpriteBySurvivorID(a_ID);
		// A null material gives the token the default UI material; locked survivors get the
		// silhouette.
		m_survivorToken.material = survivorInfo.unlocked ? null : m_silhouette;
		m_uiSurvivorName.text = survivorInfo.name;
		m_uiSurvivorTag.text = survivorTuning.tag.ToUpper();

		m_statGunAmmo.text = string.Format("x {0}", survivorInfo.tuning.ammoCount.ToString());
		m_statReloadRate.text = string.Format("{0}s", survivorInfo.tuning.reloadTime.ToString());
		m_statFireRate.text = string.Format("{0} / s", survivorInfo.tuning.gunFireRate.ToString());
		// Chance and damage are stored as fractions: a base of 0.15 plus a 0.05 team_crit_chance
		// passive gives 0.2, shown as 20%.
		m_statCriticalChance.text = string.Format("{0}%", (100f * CalculateCriticalChanceBonus(survivorInfo)).RoundAwayFromZeroToInt());	// Get the values from the player's stats
		m_statCriticalDamage.text = string.Format("{0}%", (100f * CalculateCriticalDamageBonus(survivorInfo)).RoundAwayFromZeroToInt());	// Get the values from the player's stats

		// Survivor rank panel
		m_levelPanel.m_currentLevel.text = string.Format("{0}", survivorInfo.level.currentLvl + 1);
		// Levels are zero based, so the shown level is currentLvl + 1 and the bonus is currentLvl
		// times levelDamageMod. At index 3 with a mod of 0.05, the panel reads level 4 and 15%.
		m_levelPanel.m_currentValue.text = string.Format("{0}%", (survivorInfo.level.currentLvl * survivorInfo.tuning.levelDamageMod * 100).RoundAwayFromZeroToInt());

		long cost = survivorInfo.level.upgradeCost;
		m_levelPanel.m_upgradeCost.text = TuningManager.Instance.currencyTuning.Convert(cost);
		// A purchase needs the survivor unlocked, enough prestige tokens for the cost, and a view
		// other than the crate; the same variable is reused for the active and passive panels
		// below.
		bool canBuyRankUpgrade = survivorInfo.unlocked &&
		                         LocalPlayer.Instance.prestigeTokens >= cost &&
		                         !m_crateSetup;
		m_levelPanel.SetInteractable(canBuyRankUpgrade);

		// Shows what one more level adds: a mod of 0.05 reads +5%.
		var levelModifier = (survivorTuning.levelDamageMod * 100f).RoundAwayFromZeroToInt();
		m_levelPanel.m_upgradeValue.text = string.Format("+{0}%", levelModifier);

		// Active ability panel
		var activeDescription = "";
		if (!survivorInfo.unlockedActiveAbility) {
			// Locked abilities show a template with the unlock rank put in place of the
			// {ACTIVE_RANK_LEVEL} token.
			activeDescription = TextTableManager.Instance.GetText("$book_active_ability_locked").Replace("{ACTIVE_RANK_LEVEL}", survivorInfo.activeAbilityUnlockLevel.ToString());
		}
		else {
			activeDescription = survivorInfo.active.GetDescription();
		}
		m_activePanel.m_description.text = activeDescription;
		Sprite activeIcon = m_itemiconFinder.GetActiveAbilityIconById(survivorInfo.active.id);
		if (activeIcon != null)
		{
			m_activePanel.m_icon.sprite = activeIcon;
		}
		m_activePanel.m_currentValue.text = survivorInfo.active.GetCurrentValueForSurvivorBook(survivorInfo.active.skill.currentLvl);
		m_activePanel.m_currentLevel.text = string.Format("{0}", survivorInfo.active.skill.currentLvl + 1);
		// Once the ability can no longer be upgraded the cost reads MAX, and the isUpgradeable
		// check in the condition below keeps the button disabled.
		m_activePanel.m_upgradeCost.text = survivorInfo.active.isUpgradeable()
			? TuningManager.Instance.currencyTuning.Convert(survivorInfo.active.skill.upgradeCost)
			: "MAX";
		canBuyRankUpgrade = survivorInfo.unlocked &&
		                     survivorInfo.active.isUpgradeable() &&
		                     LocalPlayer.Instance.prestigeTokens >= survivorInfo.active.skill.upgradeCost &&
		                     !m_crateSetup;
		m_activePanel.SetInteractable(canBuyRankUpgrade);
		m_activePanel.m_upgradeValue.text = survivorInfo.active.GetUpgradeAmountText();

		// Passive ability panel
		PassiveAbilitytuning passiveTuning = TuningManager.Instance.passiveAbilityTuning[survivorInfo.passive.id];
		float passiveValue = survivorInfo.passive.CurrentValue;
		Sprite sprite = m_itemiconFinder.GetPassiveAbilityIconById(survivorInfo.passive.id);
		if (sprite != null) {
			m_passivePanel.m_icon.sprite = sprite;
		}

		String passiveDescription = "";
		if (!survivorInfo.unlockedPassiveAbility) {
			passiveDescription = TextTableManager.Instance.GetText("$book_passive_ability_locked").Replace("{PASSIVE_RANK_LEVEL}", survivorInfo.passiveAbilityUnlockLevel.ToString());
		}
		else if (survivorInfo.passive.id == "burn_shot") {
			// The .00 format gives two decimals with no forced leading zero, so a value of 0.25
			// becomes 25.00 and a 0.5 second duration becomes .50.
			passiveDescription = passiveTuning.description.Replace("{x}", string.Format("{0:.00}", passiveValue * 100));
			passiveDescription = passiveDescription.Replace("{y}", string.Format("{0:.00}", survivorInfo.passive.burnDuration));
			passiveDescription = passiveDescription.Replace("{z}", string.Format("{0:.00}", survivorInfo.passive.burnInterval));
		}
		else if (survivorInfo.passive.id == "stun_shot") {
			passiveDescription = passiveTuning.description.Replace("{x}", string.Format("{0:.00}", passiveValue * 100));
			passiveDescription = passiveDescription.Replace("{y}", string.Format("{0:.00}", survivorInfo.passive.slowdownEffect));
		}
		else if (survivorInfo.passive.id == "weaken_shot") {
			// Here {x} uses the 00 format, a whole number padded to two digits, so 0.05 becomes
			// 05.
			passiveDescription = passiveTuning.description.Replace("{x}", string.Format("{0:00}", passiveValue * 100));
			passiveDescription = passiveDescription.Replace("{y}", string.Format("{0:.00}", survivorInfo.passive.weakenedShot));
		}
		else {
			passiveDescription = passiveTuning.description.Replace("{x}", string.Format("{0:.00}", passiveValue * 100));
		}
			
		//** safe guard against missing text tags 
		m_passivePanel.m_description.text = string.Format("{0}", passiveDescription).Replace('|', '%');;
		
		m_passivePanel.m_currentLevel.text = string.Format("{0}", (survivorInfo.passive.skill.currentLvl + 1));
		// The current passive value is a fraction too: 0.125 displays as 13% after rounding away
		// from zero.
		m_passivePanel.m_currentValue.text = string.Format("{0}%", (passiveValue * 100).RoundAwayFromZeroToInt());
		m_passivePanel.m_upgradeCost.text = survivorInfo.passive.isUpgradeable()
			? TuningManager.Instance.currencyTuning.Convert(survivorInfo.passive.skill.upgradeCost)
			: "MAX";
		canBuyRankUpgrade = survivorInfo.unlocked &&
		                     survivorInfo.passive.isUpgradeable() &&
		                     LocalPlayer.Instance.prestigeTokens >= survivorInfo.passive.skill.upgradeCost &&
		                     !m_crateSetup;
		m_passivePanel.SetInteractable(canBuyRankUpgrade);
		// Shows the per-level scale from tuning: 0.02 becomes +2%.
		m_passivePanel.m_upgradeValue.text = string.Format("+{0}%", (passiveTuning.scaleValue * 100).RoundAwayFromZeroToInt());


		int currentLevel = survivorInfo.rankStats.currentLvl;
		// Stars below the current rank get the active sprite, and stars at or past MaxLevels are
		// hidden. With rank 2, MaxLevels 5 and seven star images, stars 0 and 1 are lit, stars 2
		// to 4 are unlit, and stars 5 and 6 are hidden.
		for (int i = 0; i < m_rankStars.Length; i++) {
			if (i < currentLevel) {
				m_rankStars[i].sprite = m_activeRank;
			} else {
				m_rankStars[i].sprite = m_inactiveRank;
			}
			
			if (i >= TuningManager.Instance.playerTuning.rank.MaxLevels) {
				m_rankStars[i].gameObject.SetActive(false);
			}
		}
		
		
		// At max rank the slider is full and both sides of the progress text show MaxCost, and the
		// button shows the max label and stays off.
		bool isMaxed = (survivorInfo.rankStats.currentLvl >= TuningManager.Instance.playerTuning.rank.MaxLevels);
		if (isMaxed) {
			int maxFromTuning = TuningManager.Instance.playerTuning.rank.MaxCost();
			m_progressNextRank.value = 1;
			m_uiRankProgressText.text = string.Format("{0}/{1}", maxFromTuning, maxFromTuning);
			m_rankButton.GetComponentInChildren<Text>().text = TuningManager.Instance.playerTuning.rank.displayMax;
			m_rankButton.interactable = false;
			m_rankButtonDisable.SetEnabled(false);
		} else {
			// Manuals are counted from the inventory under manual_ plus the survivor id, with 0 as
			// the default. Example: 30 owned against a cost of 50 sets the slider to 0.6 and the
			// text to 30/50, and leaves the button off.
			int currentManualTotal = LocalPlayer.Instance.GetInventoryCount("manual_" + a_ID, 0);
			int manualTotalRequired = TuningManager.Instance.playerTuning.rank.CostAt(survivorInfo.rankStats.currentLvl);
			m_rankButton.interactable = (survivorInfo.unlocked && currentManualTotal >= manualTotalRequired) && !m_crateSetup;
			m_rankButtonDisable.SetEnabled(m_rankButton.interactable);
			m_progressNextRank.value = (float)currentManualTotal / (float)manualTotalRequired;
			m_uiRankProgressText.text = string.Format("{0}/{1}", currentManualTotal, manualTotalRequired);
			m_rankButton.GetComponentInChildren<Text>().text = TuningManager.Instance.playerTuning.rank.displayUpgrade;
		}
		
		if (m_rankBadge != null) {
			if (m_rankButton.interactable) {
				m_rankBadge.gameObject.SetActive(true);
			} else {
				m_rankBadge.gameObject.SetActive(false);
			}
		}

		// Both rank labels are optional fields and are only written when assigned.
		if (m_rankEffect) {
			m_rankEffect.text = string.Format("+{0}% Base DMG", (int)(survivorTuning.rankDamageMod * 100));
		}

		if (m_uiRankUpgradeBenefit) {
			m_uiRankUpgradeBenefit.text = string.Format("+{0}% Damage", (survivorTuning.rankDamageMod * 100).RoundAwayFromZeroToInt());
		}

		m_uiCurrentDamage.text = string.Format("{0}", survivorInfo.totalDamage);
		// Multi-bullet guns shift the damage text right and show the count beside it, so 3 bullets
		// reads X3; single-bullet guns center the text and hide the multiplier.
		if (TuningManager.Instance.survivorTuning[survivorInfo.id].bulletsPerShot > 1) {
			m_uiCurrentDamage.alignment = TextAnchor.MiddleRight;
			m_uiDamageMultiplier.gameObject.SetActive(true);
			m_uiDamageMultiplier.text = "X" + TuningManager.Instance.survivorTuning[survivorInfo.id].bulletsPerShot;
		}
		else {
			m_uiCurrentDamage.alignment = TextAnchor.MiddleCenter;
			m_uiDamageMultiplier.gameObject.SetActive(false);
		}

		// Grayscale
		if(!m_upgradeScreen.activeSelf)
		{
			// While the upgrade screen is still hidden, the grayscale choice is stored and
			// OnBookOpened applies it once the book has opened; otherwise it takes effect at once.
			showGrayscale = !survivorInfo.unlocked;
		}
		else
		{
			CameraManager.Instance.SetGrayscaleActive(!survivorInfo.unlocked);
		}
		
		if (lockedSurvivorImage != null) {
			lockedSurvivorImage.SetActive(!survivorInfo.unlocked);
		}

		// Hide active/passive abilities until unlocked via rank progression
		m_activePanel.SetLock(!survivorInfo.unlockedActiveAbility, survivorInfo.activeAbilityUnlockLevel);
		m_passivePanel.SetLock(!survivorInfo.unlockedPassiveAbility, survivorInfo.passiveAbilityUnlockLevel);

	}
	
	/// <summary>
	/// Returns the survivor's passive value only when its passive id equals a_stat, and 0
	/// otherwise, so a crit passive adds only to its own survivor's displayed stat.
	/// </summary>
	float GetPassiveStat(string a_survivorID, string a_stat) {
		var survivorInfo = LocalPlayer.Instance.survivors[a_survivorID];
		if (survivorInfo.passive.id == a_stat)
			return survivorInfo.passive.CurrentValue;
		
		return 0;
	}		
		
	public float CalculateCriticalChanceBonus(SurvivorInfo a_survivorInfo)
	{
		return a_survivorInfo.tuning.criticalChance + GetPassiveStat(a_survivorInfo.id, "team_crit_chance");
	} 

	public float CalculateCriticalDamageBonus(SurvivorInfo a_survivorInfo)
	{
		return a_survivorInfo.tuning.criticalDamage + GetPassiveStat(a_survivorInfo.id, "team_crit_damage");
	} 
	
	/// <summary>
	/// One flag per request type, set before sending and cleared in the callback whether or not the
	/// request succeeded; a click while a request is pending is ignored.
	/// </summary>
	bool m_waitingForLevelResponse = false;
	bool m_waitingForRankResponse = false;
	bool m_waitingForPassiveResponse = false;
	bool m_waitingForActiveResponse = false;

	/// <summary>
	/// Sends upgradeSurvivorLevel with the shown survivor and whether it is on the team. On success
	/// it reports the purchase to the tutorial, messenger and game events and starts the upgrade
	/// effect.
	/// </summary>
	public void OnLevelClick() {
		if (m_waitingForLevelResponse)
			return;

		MessagePackObjectDictionary request = new MessagePackObjectDictionary();
		request.Add("survivorID", m_currentID);
		// Send info about the current team. This comes in handy when fixing broken len data
		var isTeamMember = LocalPlayer.Instance.GetTeamMember(m_currentID) != null;
		request.Add("team", isTeamMember);

		m_waitingForLevelResponse = true;
		ConnectionManager.Instance.Request("upgradeSurvivorLevel", request, (response) => {
			if (response.GetSuccess()) {
				TutorialManager.Instance.UpgradePurchased(this);
				MessengerManager.OnSurvivorLevelUpgraded(m_currentID);
				GameAppStateManager.Instance.m_gameEvent.SurvivorUpgraded(GameEvent.SurvivorUpgradeType.Level, m_currentID);
				if (m_upgradePFX)
					m_upgradePFX.SetActive(true);
			}
			// The flag is cleared and UpdateUI runs on both success and failure, so the buttons
			// reflect token counts as they stand after the reply.
			m_waitingForLevelResponse = false;
			UpdateUI();
		});
	}

	/// <summary>
	/// Unlike the other upgrades, this one records the rank before sending, refreshes through
	/// UpdateStats only on success, and raises the gun on the visible portrait to the new rank.
	/// </summary>
	public void OnRankClick() {
		if (m_waitingForRankResponse)
			return;

		MessagePackObjectDictionary request = new MessagePackObjectDictionary();
		request.Add("survivorID", m_currentID);
		// Send info about the current team. This comes in handy when fixing broken len data
		var isTeamMember = LocalPlayer.Instance.GetTeamMember(m_currentID) != null;
		request.Add("team", isTeamMember);

		m_waitingForRankResponse = true;

		// Read before sending so the gun can be set to the old rank plus one when the reply
		// arrives.
		var oldSurvivorLevel = LocalPlayer.Instance.survivors[m_currentID].rankStats.currentLvl;
		
		ConnectionManager.Instance.Request("upgradeSurvivorRank", request, (response) =>
		{
			if (response.GetSuccess())
			{
				SoundManager.Instance.PlaySfxUI(SfxUIEvent.Upgrade_Screen_Upgrade_Levelup);
				MessengerManager.OnSurvivorRankUpgraded(m_currentID, false);
				if(m_upgradePFX)
				{
					m_upgradePFX.SetActive(true);
				}
				GameAppStateManager.Instance.m_gameEvent.SurvivorUpgraded(GameEvent.SurvivorUpgradeType.Rank, m_currentID);
				UpdateStats(m_currentID);

				UpgradableGun gun = null;
				// Only active RevealSurvivor children are updated; each gun is found under the
				// right-hand bone path, and gun keeps the last active one found.
				RevealSurvivor[] characters = m_portraitAnchor.GetComponentsInChildren<RevealSurvivor>();
				foreach(RevealSurvivor visibleChar in characters) {
					if(visibleChar.gameObject.activeSelf)
					{	
						Transform gunTransform = visibleChar.transform.Find("pelvis/spine/spine1/spine2/Rarm/Rforearm/Rhand");
						gun = gunTransform.gameObject.GetComponentInChildren<UpgradableGun>();
						
						gun.SetLevel(oldSurvivorLevel + 1);
					}
				}

				if(gun != null)
				{
					var survivorTuning = TuningManager.Instance.survivorTuning[m_currentID];
					var gunType = survivorTuning.gunType;
					// The animation object is created hidden and set to 0.8 speed; ShowUpgradeAnim
					// activates it and schedules its destruction.
					m_gunUpgradeAnim = GameObject.Instantiate(m_gunUpgradePrefab);
					m_gunUpgradeAnim.GetComponent<Animator>().speed = 0.8f;
					m_gunUpgradeAnim.SetActive(false);
				}
			}
			else
			{
				// On failure only a log line is written, and UpdateStats is not called on this
				// path.
				Debug.Log("upgrade failed @ upgrade survivor request");
			}
			m_waitingForRankResponse = false;
		});
	}

	/// <summary>
	/// Follows the same request, flag and refresh pattern as OnLevelClick, sending
	/// upgradeSurvivorPassive and playing the level-up sound on success.
	/// </summary>
	public void OnPassiveClick() {
		if (m_waitingForPassiveResponse)
			return;
		
		MessagePackObjectDictionary request = new MessagePackObjectDictionary();
		request.Add("survivorID", m_currentID);
		// Send info about the current team. This comes in handy when fixing broken len data
		var isTeamMember = LocalPlayer.Instance.GetTeamMember(m_currentID) != null;
		request.Add("team", isTeamMember);

		m_waitingForPassiveResponse = true;

		ConnectionManager.Instance.Request("upgradeSurvivorPassive", request, (response) => {
			if (response.GetSuccess()) {
				SoundManager.Instance.PlaySfxUI(SfxUIEvent.Upgrade_Screen_Upgrade_Levelup);
				MessengerManager.OnSurvivorPassiveUpgraded(m_currentID);
				GameAppStateManager.Instance.m_gameEvent.SurvivorUpgraded(GameEvent.SurvivorUpgradeType.Passive, m_currentID);
				if (m_upgradePFX)
					m_upgradePFX.SetActive(true);
			}
			m_waitingForPassiveResponse = false;
			UpdateUI();
		});
	}

	/// <summary>
	/// Follows the same request, flag and refresh pattern as OnLevelClick, sending
	/// upgradeSurvivorActive and playing the level-up sound on success.
	/// </summary>
	public void OnActiveClick() {
		if (m_waitingForActiveResponse)
			return;

		MessagePackObjectDictionary request = new MessagePackObjectDictionary();
		request.Add("survivorID", m_currentID);
		// Send info about the current team. This comes in handy when fixing broken len data
		var isTeamMember = LocalPlayer.Instance.GetTeamMember(m_currentID) != null;
		request.Add("team", isTeamMember);

		m_waitingForActiveResponse = true;
		ConnectionManager.Instance.Request("upgradeSurvivorActive", request, (response) => {
			if (response.GetSuccess()) {
				SoundManager.Instance.PlaySfxUI(SfxUIEvent.Upgrade_Screen_Upgrade_Levelup);
				MessengerManager.OnSurvivorActiveUpgraded(m_currentID);
				GameAppStateManager.Instance.m_gameEvent.SurvivorUpgraded(GameEvent.SurvivorUpgradeType.Active, m_currentID);
				if (m_upgradePFX)
					m_upgradePFX.SetActive(true);
			}
			m_waitingForActiveResponse = false;
			UpdateUI();
		});
	}

	/// <summary>
	/// Grayscale request stored by UpdateStats while the upgrade screen is hidden; OnBookOpened
	/// applies it and clears it.
	/// </summary>
	bool showGrayscale;
	public GameObject m_upgradeScreen;
	public GameObject m_book;
	public GameObject m_backButton;
	/// <summary>
	/// Used only when no book object is assigned, to show the upgrade screen directly on enable.
	/// </summary>
	public bool m_showScreenOnEnable = true;
	Transform m_starPanel;
	Transform m_manualPanel;
	public GameObject m_bottomPanel;
	StageView.HideShowTransition m_bottomPanelTrans;
	GameObject m_upgradePFX;

	SurvivorStarUpgradeController m_star;
	Button m_toggleButton;
	GameObject m_skillsPanel;
	GameObject m_bioPanel;
	Text m_bioText;
	GameObject lockedSurvivorImage;

	/// <summary>
	/// The label is read before the swap, so while skills are visible it changes to the skills
	/// label, naming the panel the next click returns to. Both panels flip independently, so they
	/// stay opposite only if they started opposite.
	/// </summary>
	public void OnToggleClick() {
		m_toggleButton.GetComponentInChildren<Text>().text = TextTableManager.Instance.GetText(m_skillsPanel.activeSelf ? "$skills_button" : "$bio_button");

		m_skillsPanel.SetActive(!m_skillsPanel.activeSelf);
		
		m_bioPanel.SetActive(!m_bioPanel.activeSelf);

	}

	/// <summary>
	/// Shows the upgrade screen, the optional background overlay and the upgrade effect, raises a
	/// rank upgrade event, refreshes the stats, and sets the portrait's gun to the current rank. It
	/// takes the anchor's first child as the portrait, so a portrait must already be shown.
	/// </summary>
	public void ShowUpgradePFX()
	{
		m_upgradeScreen.SetActive(true);

		Transform bg = transform.parent.Find("Background Overlay");
		if(bg)
		{
			bg.gameObject.SetActive(true);
		}

		if(m_upgradePFX)
		{
            m_upgradePFX.SetActive(true);
		}
		GameAppStateManager.Instance.m_gameEvent.SurvivorUpgraded(GameEvent.SurvivorUpgradeType.Rank, m_currentID);
		UpdateStats(m_currentID);

		Transform portraitParent = m_portraitAnchor.GetChild(0);
		Transform gunTransform = portraitParent.Find("pelvis/spine/spine1/spine2/Rarm/Rforearm/Rhand");      
		var gun = gunTransform.gameObject.GetComponentInChildren<UpgradableGun>();

		gun.SetLevel(LocalPlayer.Instance.survivors[m_currentID].rankStats.currentLvl);
	}

	/// <summary>
	/// Called with the book's animator when opening finishes: resets it, hides the book, shows the
	/// upgrade screen, tells the tutorial, and applies any grayscale stored by UpdateStats.
	/// </summary>
	public void OnBookOpened(Animator a_animator) {
		a_animator.SetTrigger("reset");
		m_book.SetActive(false);
		m_upgradeScreen.SetActive(true);

		TutorialManager.Instance.BookOpened(this);
		if(showGrayscale)
		{
			CameraManager.Instance.SetGrayscaleActive(true);
			showGrayscale = false;
		}
	}
	
	/// <summary>
	/// Runs only while the book tutorial is unfinished. It reports the prestige step to the server,
	/// leaves only the level upgrade enabled, sets the bottom panel to slide in from below, and
	/// hides that panel and the back button until TutorialUpgradePurchased.
	/// </summary>
	public void SetupForTutorial() {
		if (TutorialSurvivorBook.HasFinishedBookTutorial()) return;
		
		MessagePackObjectDictionary request = new MessagePackObjectDictionary();
		request.Add("tutorialStep", "prestige");
		ConnectionManager.Instance.Message("tutorialProgress", request);

		// Disable all the other buttons
		m_levelPanel.SetInteractable(true);
		m_activePanel.SetInteractable(false);
		m_passivePanel.SetInteractable(false);
		m_rankButton.interactable = false;
		m_rankButtonDisable.SetEnabled(m_rankButton.interactable);

		// Make sure the panel starts off offscreen and slides in after the first upgrade has been bought
		float height = Camera.main.orthographicSize;
		// orthographicSize is half the view height in world units, scaled here by the viewport
		// rect height; with a size of 5 and a full-height rect, the panel starts 2.5 units below
		// its resting point.
		float oneScreenUpInWorldUnits = (Camera.main.rect.height * height);
		m_bottomPanelTrans.m_show = new UITransitionBetweenPoints(m_bottomPanel, new Vector3(0, -oneScreenUpInWorldUnits * .5f, 0), Vector3.zero);
		m_bottomPanelTrans.m_hide = new UITransitionBetweenPoints(m_bottomPanel, Vector3.zero, new Vector3(0, -oneScreenUpInWorldUnits * .5f, 0));
		m_bottomPanel.SetActive(false);

		m_backButton.SetActive(false);
	}
	
	/// <summary>
	/// Shows again the back button and bottom panel hidden by SetupForTutorial once the first
	/// tutorial purchase is made.
	/// </summary>
	public void TutorialUpgradePurchased() {
		m_backButton.SetActive(true);
		m_bottomPanel.SetActive(true);
	}

	/// <summary>
	/// Looks up an Arrow child of the back button, which must exist whenever the button is
	/// assigned.
	/// </summary>
	public void ShowBackArrow(bool a_show) {
		if (m_backButton) {
			m_backButton.transform.Find("Arrow").gameObject.SetActive(a_show);
		}
	}

	/// <summary>
	/// Target of the delayed Invoke in OnEnable; same effect as ShowBackArrow(true).
	/// </summary>
	public void ShowBackArrowDelayed() {
		if (m_backButton) {
			m_backButton.transform.Find("Arrow").gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Shows the gun upgrade animation created in OnRankClick and destroys it after 1.5 seconds;
	/// m_gunUpgradeAnim must already be set.
	/// </summary>
	void ShowUpgradeAnim(){
		m_gunUpgradeAnim.SetActive(true);
		Invoke("DestroyUpgradeAnim", 1.5f);
	}

	/// <summary>
	/// Destroys the animation and turns game input back on.
	/// </summary>
	void DestroyUpgradeAnim(){
        Destroy(m_gunUpgradeAnim);
		GameAppStateManager.Instance.m_input.SetInputEnabled(true);
	}

}

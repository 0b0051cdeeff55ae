/*
 * Shows one survivor's gun-upgrade panel: the level, cost, damage per shot, bullets-per-shot
 * multiplier and next-upgrade bonus, with a rarity-coloured frame and a puppet model under
 * m_anchor. SetSurvivorControl binds a survivor, keeps or replaces the puppet (a child named with
 * the survivor id) and then refreshes the panel through UpdateUI. OnClick sends one upgrade
 * request at a time, guarded by m_waitingForResponse. A successful reply plays the particle
 * effects and notifies the tutorial, game events, the survivor's view and the messenger.
 * m_shouldUpdate lets UpdateUI refresh the texts only when asked, while the purchase button state
 * is refreshed on every call.
 */
using UnityEngine;
using 

MsgPack;
using UnityEngine.UI;

public class StatUIScript : MonoBehaviour	
{
    public SurvivorControl m_survivor;
    public Text m_levelText;
    /// <summary>
    /// Gun level index as returned by GunLevel; it is displayed one higher, so index 0 shows "1".
    /// </summary>
    private int m_currentLevel = 0;

    public Text m_costText;

    public Text m_damageText;

	public Text m_nextUpgradeText;
	public Text m_ammoText;
	
	public Text m_damageMultiplierText;

    public Button m_buttonPurchase;

    public GameObject m_purchaseSFX;
	public GameObject m_damagePFX;

    public PortraitViewer m_portraitViewer;
    public Transform m_anchor;
    public float m_scaleMultiplier = 1;
    private Image m_survivorFrame;

    /// <summary>
    /// Set once by Initialize, so the Find lookups and effect placement run only the first time,
    /// whether they are reached from Start or earlier from UpdateUI.
    /// </summary>
    private bool m_initialized = false;

    /// <summary>
    /// Set true by Initialize and by each upgrade request, and cleared at the end of a full
    /// UpdateUI refresh; while false, UpdateUI refreshes only the purchase button unless the AI
    /// mode is AutoPlus.
    /// </summary>
    private bool m_shouldUpdate = false;

	private Animator m_gunDamageAnimator;

    void Start()
    {
        Initialize();
    }

    void OnEnable()
    {

    }

    void OnDisable()
    {
        // Deactivates both effect objects when the panel is disabled; only PlayUpgradePFX turns
        // them back on.
        StopUpgradePFX();
    }

    public void SetSurvivorControl(SurvivorControl a_survivor)
    {
        m_survivor = a_survivor;

        // Children of m_anchor are puppets named with a survivor id; any whose name differs from
        // the new survivor is destroyed, and a matching one is kept so the model is not loaded
        // again.
        bool hasPuppet = false;
        foreach (Transform child in m_anchor)
        {
            if (child.name != m_survivor.m_data.m_Id)
                Destroy(child.gameObject);
            else
                hasPuppet = true;
        }

        if (!hasPuppet)
        {
            if (m_portraitViewer != null)
            {
                // The loader hands the id and prefab to Puppet, which builds the model under
                // m_anchor; with no portrait viewer assigned the anchor stays empty.
                GameAppStateManager.Instance.m_puppetLoader.GetPuppet(m_survivor.m_data.m_Id, Puppet);
            }
        }

        UpdateUI();
    }

    private void Initialize()
    {
        if (m_initialized)
            return;

        // The frame Image found here is tinted by survivor rarity in UpdateUI.
        m_survivorFrame = transform.Find("survivor_frame").GetComponent<Image>(); 

        if (m_purchaseSFX)
        {
            // Places the purchase effect at a fixed scale of 60 and 50 units above its parent's
            // origin.
            m_purchaseSFX.transform.localScale = 60f*Vector3.one;
            m_purchaseSFX.transform.localPosition = new Vector3(0f, 50f, 0f);
        }

		Transform icon = transform.Find("survivor_frame/DMG_icon");
		if( icon )
		{
			m_gunDamageAnimator = icon.GetComponent<Animator>();
		}

        m_shouldUpdate = true;
        m_initialized = true;
    }

    private void UpdateUI()
    {
        Initialize();
        // Each guard below returns before the button is touched, so a survivor missing from the
        // local player's dictionary leaves the panel unchanged.
        if (m_survivor == null)
            return;

        if (m_survivor.m_data == null)
            return;

        if (string.IsNullOrEmpty(m_survivor.m_data.m_Id))
            return;

        if (LocalPlayer.Instance == null)
            return;

        if (LocalPlayer.Instance.survivors == null)
            return;

        if (!LocalPlayer.Instance.survivors.ContainsKey(m_survivor.m_data.m_Id))
            return;

        long costOfUpgrade = m_survivor.m_data.UpgradeCost();

        // The button is usable only when coins cover the cost; for example, a cost of 500 disables
        // it at 499 coins and enables it at exactly 500.
        m_buttonPurchase.interactable = costOfUpgrade <= LocalPlayer.Instance.coins;

        m_buttonPurchase.GetComponent<ButtonDisable>().SetEnabled(costOfUpgrade <= LocalPlayer.Instance.coins);
    
        // The button state above is refreshed on every call, but the texts below only when a
        // refresh is pending or the AI mode is AutoPlus.
        if (!m_shouldUpdate && AIManager.Instance.CurrentMode != AIMode.AutoPlus)
            return;

        m_currentLevel = m_survivor.m_data.GunLevel();
        m_levelText.text = (m_currentLevel+1).ToString();
        m_costText.text = TuningManager.Instance.currencyTuning.Convert(costOfUpgrade);

        SurvivorInfo survivor = LocalPlayer.Instance.survivors[m_survivor.m_data.m_Id];
        m_survivorFrame.color = TuningManager.Instance.rarityTuning.GetColorForRarity(survivor.rarity);

        int damage = m_survivor.m_data.DoGetCurrentDamage();

        // Formatting an int with "0.#" prints it with no decimals, so 42 shows as "42".
        m_damageText.text = string.Format("{0:0.#}", damage);

        // For guns firing several bullets per shot, the damage is right-aligned with a multiplier
        // such as "X3" beside it; otherwise the damage is centred and the multiplier hidden.
        if (m_survivor.m_data.survivorProperties.gunData.bulletsPerShot > 1)
        {
            m_damageText.alignment = TextAnchor.MiddleRight;
            m_damageMultiplierText.gameObject.SetActive(true);
            m_damageMultiplierText.text = "X" + m_survivor.m_data.survivorProperties.gunData.bulletsPerShot;
        }
        else
        {
            m_damageText.alignment = TextAnchor.MiddleCenter;
            m_damageMultiplierText.gameObject.SetActive(false);            
        }
		
		m_nextUpgradeText.text = "+" + m_survivor.m_data.UpgradeAmount().ToString();

        m_shouldUpdate = false;
    }

    private void Puppet(string id, GameObject puppetPrefab)
    {
        GameObject puppet = Instantiate(puppetPrefab);
        // Naming the instance after the id lets SetSurvivorControl recognise this puppet later and
        // keep it.
        puppet.name = id;
        puppet.transform.parent = m_anchor;
        puppet.transform.localPosition = Vector3.zero;
        puppet.transform.localScale = m_scaleMultiplier * Vector3.one;

        puppet.SetActive(true);

        // Without a player entry the gun is not equipped, and the unlocked lookup below treats
        // the survivor as locked.
        if (LocalPlayer.Instance.survivors.ContainsKey(id))
        {
            SurvivorInfo survivor = LocalPlayer.Instance.survivors[id];
            int currentLvl = survivor.rankStats.currentLvl;

            // Equips the gun at the survivor's rank level, on the same sorting layer used for the
            // renderers below.
            FindObjectOfType<GunLoader>().EquippedWeapon(survivor.gunType, puppet, currentLvl, "ui_puppets", id);

        }

        Renderer[] renderers = puppet.GetComponentsInChildren<Renderer>();
        foreach (Renderer renderer in renderers)
        {
            renderer.sortingLayerName = "ui_puppets";
        }

        // A survivor with no player entry counts as locked.
        bool unlocked = LocalPlayer.Instance.survivors.ContainsKey(id) && LocalPlayer.Instance.survivors[id].unlocked; 
        RevealSurvivor reveal = puppet.AddComponent<RevealSurvivor>();
        reveal.Init();
        reveal.SetUnlocked(unlocked);
    }

    public string GetSurvivorIdInFrame()
    {
        return (m_survivor != null) ? m_survivor.m_data.m_Id : string.Empty;
    }

    /// <summary>
    /// True while an upgrade request awaits its reply; OnClick ignores clicks meanwhile. It is
    /// cleared on every reply, whether or not it succeeded.
    /// </summary>
    private bool m_waitingForResponse = false;
    public void UpgradeSurivorDamageLevel()
    {        
        m_waitingForResponse = true;
        // Marks the texts for refresh, so the next UpdateUI shows the new level and cost.
        m_shouldUpdate = true;
        MessagePackObjectDictionary data = new MessagePackObjectDictionary();
        
        data.Add("survivorID", m_survivor.m_data.m_Id);

        ConnectionManager.Instance.Request("upgradeSurvivorGunLevel", data,
            delegate(MessagePackObjectDictionary response)
            {
                // The effects and notifications run only on success and while a survivor is still
                // bound.
                if (response.GetSuccess() && m_survivor != null)
                {                    
                    PlayUpgradePFX();
                    TutorialManager.Instance.UpgradePurchased();
                    GameAppStateManager.Instance.m_gameEvent.SurvivorUpgraded(GameEvent.SurvivorUpgradeType.Gun, m_survivor.m_data.m_Id);
                    m_survivor.GetComponent<SurvivorView>().OnSurvivorUpgrade();
                    MessengerManager.OnSurvivorGunUpgraded(m_survivor.m_data.m_Id);
                }

                m_waitingForResponse = false;
            },null);
    }

    public void OnClick()
    {
        if (m_waitingForResponse)
            return;
        SoundManager.Instance.PlaySfxUI(SfxUIEvent.Item_Purchase);
        TransistionEditor.Instance.ButtonPressed(m_buttonPurchase.gameObject);
        UpgradeSurivorDamageLevel();
    }


    private void StopUpgradePFX()
    {
        m_purchaseSFX.SetActive(false);
        m_damagePFX.SetActive(false);
    }

    private void PlayUpgradePFX()
    {
        m_purchaseSFX.SetActive(true);
        m_damagePFX.SetActive(true);
        ParticleSystem[] particleSystems = m_purchaseSFX.GetComponentsInChildren<ParticleSystem>();
        // Each system is cleared and rewound to time 0 before playing, so a repeat upgrade
        // restarts the burst instead of adding to one still running.
        foreach (ParticleSystem particleSystem in particleSystems)
        {
            particleSystem.Clear();
            particleSystem.time = 0.0f;
            particleSystem.Play();
        }


		// The Pressed trigger fires only if Initialize found an Animator on the damage icon.
		if( m_gunDamageAnimator )
		{
			m_gunDamageAnimator.SetTrigger("Pressed");	
		}


        ParticleSystem[] damageparticleSystems = m_damagePFX.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem particleSystem in damageparticleSystems)
        {
            particleSystem.Clear();
            particleSystem.time = 0.0f;
            particleSystem.Play();
        }
    }


    public void TeamUpdated(string a_upgradedSurvivors)
    {
        string survivorID = this.GetSurvivorIdInFrame();
        // Plays the upgrade effects only when the id passed in matches the survivor shown in this
        // frame.
        if (survivorID == a_upgradedSurvivors) 
        {
            PlayUpgradePFX();
        }
    }
}

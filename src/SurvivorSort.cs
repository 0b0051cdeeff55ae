/*
 * Builds and orders the survivor selection list from the local player's survivors. On enable it
 * resets the sort to rarity and walks the survivors in ranked order. For each one it reuses or
 * creates a button named by its ID, sets its rarity background, icon, silhouette, name label and
 * unlock state, and places it at its rank. RankSurvivors always puts unlocked survivors first,
 * then orders by the current key. SetSurvivorSortType changes that key, raises
 * OnSurvivorSortTypeChanged and reorders the existing buttons, and player updates reorder them
 * without rebuilding.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

public class SurvivorSort : MonoBehaviour
{
    public ScrollRect m_scrollRect;

    /// <summary>
    /// Buttons are found here by survivor ID, so each ID doubles as its button's object name.
    /// </summary>
    public Transform m_survivorList;

    public GameObject m_survivorIconPrefab;

    /// <summary>
    /// Applied to the icons of locked survivors.
    /// </summary>
    public Material m_silhouette;

    public Sprite m_defaultSurvivorIcon;

	/// <summary>
	/// Uncommon is the size reference: the other rarity backgrounds are scaled by their size ratio
	/// to it.
	/// </summary>
	public Sprite m_uncommonBackground;
	public Sprite m_rareBackground;
	public Sprite m_superRareBackground;
	public Sprite m_epicBackground;

    public delegate void SurvivorSortTypeChanged(SurvivorRankType a_type);

    /// <summary>
    /// Raised by SetSurvivorSortType with the new type, before the list is reordered.
    /// </summary>
    public event SurvivorSortTypeChanged OnSurvivorSortTypeChanged;

    public SurvivorRankType CurrentSurvivorRankType
    {
        get { return m_survivorRankType; }
    }

    /// <summary>
    /// Adds 1 to the current value and wraps from the last declared value to the first. This relies
    /// on the enum values being consecutive in declaration order; with values 0, 1 and 2, the value
    /// 2 wraps to 0.
    /// </summary>
    public SurvivorRankType NextSurvivorRankType
    {
        get
        {
            SurvivorRankType nextRankType = m_survivorRankType;
            System.Array values = System.Enum.GetValues(typeof(SurvivorRankType));
            if (nextRankType == (SurvivorRankType)values.GetValue(values.Length - 1))
            {
                nextRankType = (SurvivorRankType)values.GetValue(0);
            }
            else
            {
                nextRankType = nextRankType + 1;
            }

            return nextRankType;
        }
    }

    /// <summary>
    /// Reset to Rarity on every enable by InitSelectableSurvivors.
    /// </summary>
    private SurvivorRankType m_survivorRankType = SurvivorRankType.Rarity;

    private ItemIconFinder m_itemiconFinder;

    #region Unity Methods
    void OnEnable()
    {
        Initialize();

        LocalPlayer.Instance.OnLocalPlayerUpdated += UpdateUI;
    }

    void OnDisable()
    {
        LocalPlayer.Instance.OnLocalPlayerUpdated -= UpdateUI;
    }
    #endregion

    private void Initialize()
    {
        if(m_itemiconFinder == null)
        {
            m_itemiconFinder = ItemIconFinder.Instance;
        }
        InitSelectableSurvivors();
    }

    private void InitSelectableSurvivors()
    {
        int numUnlocked = 0;
        int index = 0;
        // Reset before ranking so a rebuilt list opens in rarity order; no change event is raised
        // here.
        m_survivorRankType = SurvivorRankType.Rarity;
        foreach (KeyValuePair<string, SurvivorInfo> pair in RankSurvivors())
        {
            string id = pair.Key;
            SurvivorInfo info = pair.Value;

            //Get/load the sprite
            bool isDefault = true;
            Sprite iconSprite = m_defaultSurvivorIcon;
            // Whenever a finder exists, its sprite is used as returned. The default icon and name
            // label are used only when there is no ItemIconFinder instance.
            if(m_itemiconFinder!=null)
            {
                iconSprite = m_itemiconFinder.GetSpriteBySurvivorID(id);
                isDefault = false;
            }

			// Reusing the button found by ID keeps repeated enables from creating duplicates.
			Transform child = m_survivorList.Find(pair.Key);
			GameObject survivorBtn = null;
            if (child == null)
            {
				survivorBtn = Instantiate(m_survivorIconPrefab);
                survivorBtn.transform.SetParent(m_survivorList, false);
				// Keeps the prefab's x and y but forces z to 0.
				survivorBtn.transform.localPosition = new Vector3(survivorBtn.transform.localPosition.x, survivorBtn.transform.localPosition.y, 0);

                survivorBtn.name = pair.Key;
            }
			else
			{
				survivorBtn = child.gameObject;
			}
				
			//Set colors based off of rarity
			switch(info.rarity)
			{
				case Rarity.Uncommon:
				{
					//uncommon is the default
					Transform backgroundTrans = survivorBtn.transform.Find("background");
					backgroundTrans.GetComponent<Image>().sprite = m_uncommonBackground;
					break;
				}
				case Rarity.Rare:
				{
	                	Transform backgroundTrans = survivorBtn.transform.Find("background");
					backgroundTrans.GetComponent<Image>().sprite = m_rareBackground;

					// A rare sprite 120 units wide over an uncommon one 100 wide gives an xScale
					// of 1.2.
					float xScale = m_rareBackground.bounds.size.x/m_uncommonBackground.bounds.size.x;
					float yScale = m_rareBackground.bounds.size.y/m_uncommonBackground.bounds.size.y;

					backgroundTrans.localScale = new Vector3(xScale, yScale, 1);
					break;
				}
				case Rarity.SuperRare:
				{
	                	Transform backgroundTrans = survivorBtn.transform.Find("background");
					backgroundTrans.GetComponent<Image>().sprite = m_superRareBackground;

					float xScale = m_superRareBackground.bounds.size.x/m_uncommonBackground.bounds.size.x;
					float yScale = m_superRareBackground.bounds.size.y/m_uncommonBackground.bounds.size.y;

					backgroundTrans.localScale = new Vector3(xScale, yScale, 1);
					break;
				}
				case Rarity.Epic:
				{
	                	Transform backgroundTrans = survivorBtn.transform.Find("background");
					backgroundTrans.GetComponent<Image>().sprite = m_epicBackground;

					float xScale = m_epicBackground.bounds.size.x/m_uncommonBackground.bounds.size.x;
					float yScale = m_epicBackground.bounds.size.y/m_uncommonBackground.bounds.size.y;

					backgroundTrans.localScale = new Vector3(xScale, yScale, 1);
					break;
				}
			}
				
			// Placing each button at its rank index leaves the ranked buttons first, in
			// RankSurvivors order.
			survivorBtn.transform.SetSiblingIndex(index);

            Transform iconTrans = survivorBtn.transform.Find("Icon");
            Image icon = iconTrans.GetComponent<Image>();
            icon.sprite = iconSprite;


            // Only locked survivors with a finder sprite get the silhouette; default icons stay
            // plain.
            if (!info.unlocked && !isDefault)
            {
                icon.material = m_silhouette;
            }
            else
            {
                icon.material = null;
            }


			// isDefault is true exactly when there is no finder, so the name shows only with
			// default icons. Nothing here hides the label again.
			if(m_itemiconFinder == null || isDefault)
			{
				Transform nameTrans = survivorBtn.transform.Find("Name");
				nameTrans.GetComponent<Text>().text = info.name;
				nameTrans.gameObject.SetActive(true);
			}


            // The ID is set before Unlocked, and the click handler and badges read it from the
            // button.
            survivorBtn.GetComponent<SurvivorButtonIcon>().m_survivorID = id;

            if (info.unlocked)
            {
                // Skips reapplying the unlocked tint when the button is already unlocked; the
                // locked state is reapplied each time.
                if(!survivorBtn.GetComponent<SurvivorButtonIcon>().Unlocked)
                {
                    survivorBtn.GetComponent<SurvivorButtonIcon>().Unlocked = true;
                }
                ++numUnlocked;
            }
            else
            {
                survivorBtn.GetComponent<SurvivorButtonIcon>().Unlocked = false;
            }

            ++index;
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Moving each existing button to the end in ranked order leaves them ranked after the loop.
    /// Survivors without a button are skipped.
    /// </summary>
    public void UpdateUI()
    {
        foreach (KeyValuePair<string, SurvivorInfo> pair in RankSurvivors())
        {
            Transform child = m_survivorList.Find(pair.Key);
            if (child)
            {
                child.SetAsLastSibling();
            }
        }
    }

    public void OnSurvivorSortButtonClicked()
    {
        NextSort();
    }

    void NextSort()
    {
        SetSurvivorSortType(NextSurvivorRankType);
    }

    /// <summary>
    /// Listeners hear the new type before the buttons are reordered.
    /// </summary>
    public void SetSurvivorSortType(SurvivorRankType sortType)
    {
        m_survivorRankType = sortType;

        if (OnSurvivorSortTypeChanged != null)
        {
            OnSurvivorSortTypeChanged(m_survivorRankType);
        }

        foreach (KeyValuePair<string, SurvivorInfo> pair in RankSurvivors())
        {
            Transform child = m_survivorList.Find(pair.Key);
            if (child)
            {
                child.SetAsLastSibling();
            }
        }
    }

    // sorts survivors in descending order
    public List<KeyValuePair<string, SurvivorInfo>> RankSurvivors()
    {
        // OrderByDescending on a bool puts true first, so unlocked survivors lead in every mode
        // and ties fall through to the ThenBy keys. Ranking reads tuning.rarity, while the button
        // backgrounds use info.rarity.
        List<KeyValuePair<string, SurvivorInfo>> survivors = LocalPlayer.Instance.survivors.ToList();

        switch (m_survivorRankType)
        {
            // Star orders by rank level, then level, then rarity; Rank orders by level first, then
            // rank level.
            case SurvivorRankType.Star:
                return survivors.OrderByDescending(key => key.Value.unlocked).ThenByDescending(key => key.Value.rankStats.currentLvl).ThenByDescending(key => key.Value.level.currentLvl).ThenByDescending(key => key.Value.tuning.rarity).ToList();
            case SurvivorRankType.Rank:
                return survivors.OrderByDescending(key => key.Value.unlocked).ThenByDescending(key => key.Value.level.currentLvl).ThenByDescending(key => key.Value.rankStats.currentLvl).ThenByDescending(key => key.Value.tuning.rarity).ToList();
            // Any other value falls back to the rarity ordering.
            case SurvivorRankType.Rarity:
            default:
                return survivors.OrderByDescending(key => key.Value.unlocked).ThenByDescending(key => key.Value.tuning.rarity).ThenByDescending(key => key.Value.rankStats.currentLvl).ThenByDescending(key => key.Value.level.currentLvl).ToList();
        }
    }

    public void ScrollTo(string id)
    {
        Transform child = m_survivorList.Find(id);
        if (child == null)
        {
            return;
        }

        // Shifts the content so the child's world x becomes negative. The child's offset is
        // measured from the content's current position.
        RectTransform contentTransform = m_survivorList.GetComponent<RectTransform>();
        Vector3 pos = contentTransform.position;
        // Content at world x 50 with the child at x 200 moves the content to -150, which carries
        // the child to world x 0.
        pos.x = pos.x - child.GetComponent<RectTransform>().position.x;
        contentTransform.position = pos;
    }

    /// <summary>
    /// The button goes first only until the next sort or player update reorders the list.
    /// </summary>
    public void SetFirstSurvivor(string id)
    {
        Transform child = m_survivorList.Find(id);
        if (child == null)
        {
            return;
        }

        child.SetAsFirstSibling();
    }
}

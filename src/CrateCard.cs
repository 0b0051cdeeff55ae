/*
 * Runs one loot card through a fixed sequence of states. Each card waits a delay based on its
 * sibling index, then animates into place, turns when tapped, and can then open the upgrades
 * screen. The animator behaviours call Ready and InPosition when their states start or finish.
 * Every stage is reported to the LootManager on the great-grandparent transform, using the 1-based
 * sibling index as the card number. The state checks make repeated calls from those behaviours
 * harmless.
 */
using UnityEngine;

enum CardState
{
    Init,
    Ready,
    Move,
    Postiion,
    Turn,
    Turned,
    Reveal
}

public class CrateCard : MonoBehaviour 
{
    private CardState m_state;
    private Animator m_position;
    private SpriteRenderer m_back;
    private Animator m_turnAnimator;
    private SpriteRenderer m_heroRenderer;
    private Animator m_newAnimator;
    private SpriteRenderer m_count;

    private string m_id;
    private int m_set;
    private int m_cardNumber;
    private Rarity m_rarity;
    private bool m_unlocked;

    private float m_counter;
    private BoxCollider2D m_collider;

    private UtilTimer m_timer = new UtilTimer();

    public void Init()
    {
        m_state = CardState.Init;
        m_turnAnimator = GetComponent<Animator>();
        m_heroRenderer = transform.Find("hero").GetComponent<SpriteRenderer>();
        m_newAnimator = transform.Find("hero/unlocked").GetComponent<Animator>();
        m_count = transform.Find("hero/count").GetComponent<SpriteRenderer>();
        m_position = transform.Find("scale").GetComponent<Animator>();
        m_back = transform.Find("scale").GetComponent<SpriteRenderer>();
        m_collider = GetComponent<BoxCollider2D>();

        // The delay is half a second per card: sibling 0 waits 0.5 s and sibling 2 waits 1.5 s.
        // Reset then sets m_cardNumber back to 0, so only the delay keeps this value.
        m_cardNumber = transform.GetSiblingIndex() + 1;
        m_counter = (m_cardNumber * 0.5f);

        Reset();
    }

    private void OnEnable()
    {
        m_state = CardState.Init;

        // Init runs only on the first enable, when the cached references are still empty.
        if (m_back == null)
        {
            Init();
        }

        m_position.enabled = true;
        m_position.SetTrigger("reset");
        m_heroRenderer.enabled = false;
    }

    private void OnDisable()
    {
        transform.localPosition = Vector3.zero;
        m_heroRenderer.sprite = null;
        m_heroRenderer.enabled = false;

        if (m_turnAnimator.isInitialized)
        {
            m_turnAnimator.SetTrigger("reset");
        }
    }

    private void Update()
    {
        // Once the delay runs out, the card moves by itself. In the Turn state, the timer here is
        // what lets DoOpenBook go ahead.
        if(m_state == CardState.Ready && m_counter > 0.0f)
        {
            m_counter -= Time.deltaTime;

            if(m_counter <= 0.0f)
            {
                Move();
            }
        }
        else if(m_state == CardState.Turn)
        {
            m_timer.UpdateTimer(Time.deltaTime);
        }
    }

    public void Reset()
    {
        m_set = 0;
        m_cardNumber = 0;
        m_rarity = Rarity.Common;

        // Animator parameters are only touched once the animator is initialized.
        if (m_position.isInitialized)
        {
            m_position.SetInteger("card_set", 0);
            m_position.SetInteger("card_number", 0);
            m_position.SetTrigger("reset");  
        }

        if (m_turnAnimator.isInitialized)
        {
            ClearRarity(m_turnAnimator);
            m_turnAnimator.SetTrigger("reset");
        }
    }

    public void SetCard(string id, int set, int card, Rarity rarity, Sprite sprite, int count, bool unlocked)
    {
        m_id = id;
        m_set = set;
        m_cardNumber = card;
        m_heroRenderer.sprite = sprite;
        m_rarity = rarity;
        // The count sprite comes from CrateAssets.GetCount, so a count outside the sprite list
        // leaves this sprite null.
        m_count.sprite = transform.parent.parent.parent.GetComponent<LootManager>().CrateIcons.GetCount(count);
        m_unlocked = unlocked;
    }

    public void Ready()
    {
        // Only a card still in Init becomes Ready, so a repeated call from CardStart changes
        // nothing.
        if (m_state == CardState.Init)
        {
            m_state = CardState.Ready; 
            m_back.enabled = true;
            m_position.enabled = true;
        }
    }

    public void Move()
    {
        if(m_state == CardState.Ready)
        {
            m_state = CardState.Move;
            m_position.SetInteger("card_set", m_set);
            m_position.SetInteger("card_number", m_cardNumber);
            m_position.SetTrigger("move");

            // The card number is its 1-based sibling index. It is not the m_cardNumber passed to
            // the animator.
            transform.parent.parent.parent.GetComponent<LootManager>().MoveBegin((transform.GetSiblingIndex() + 1));
        }
    }

    public void InPosition(Vector3 position)
    {
        if(m_state == CardState.Move)
        {
            m_state = CardState.Postiion;

            // Disable back
            m_back.enabled = false;

            // Setup for next animation
            m_position.SetInteger("card_set", 0);
            m_position.SetInteger("card_number", 0);
            m_position.SetTrigger("reset");

            // The position animator is reset, so its child offset is moved onto every child
            // transform and the collider. This keeps the card where the animation left it.
            transform.parent.parent.parent.GetComponent<LootManager>().MoveFinished(transform.GetSiblingIndex() + 1);

            foreach(Transform child in transform)
            {
                child.localPosition = position;
            }

            // move collider
            m_collider.offset = new Vector2(position.x, position.y);

            SetRarity(m_turnAnimator, m_rarity);
            m_turnAnimator.SetTrigger("reveal");

            // In auto-play-plus on a run, or for tournament rewards, the card turns without a tap.
            if(LocalPlayer.Instance.isOnRun && AIManager.Instance.AutoPlayPlusActive || 
                transform.parent.parent.parent.GetComponent<LootManager>().m_isTournamentReward)
            {
                DoTurn();
            }
        }
    }

    public void OnTap()
    {
        // Taps are ignored while the LootManager reports an animation in progress, or while
        // auto-play-plus is running.
        if (transform.parent.parent.parent.GetComponent<LootManager>().animActive)
        {
            return;
        }

        if (LocalPlayer.Instance.isOnRun && AIManager.Instance.AutoPlayPlusActive)
        {
            return;
        }

        // The first tap turns the card and a second tap opens the upgrades screen. Tournament
        // reward cards have already turned by themselves.
        if (m_state == CardState.Postiion && !transform.parent.parent.parent.GetComponent<LootManager>().m_isTournamentReward)
        {
            DoTurn();
        }
        else if(m_state == CardState.Turn)
        {
            DoOpenBook();
        }
    }

    public void DoTurn()
    {
        m_state = CardState.Turn;
        m_turnAnimator.SetTrigger("turn");

        m_newAnimator.SetBool("unlocked", m_unlocked);
        m_newAnimator.SetTrigger("reset");

        // The one-second timer starts here and only advances while the state is Turn. A second tap
        // within that second does nothing.
        m_timer.Init(1.0f);

        transform.parent.parent.parent.GetComponent<LootManager>().Touch((transform.GetSiblingIndex() + 1));
    }

    public void DoOpenBook()
    {
        if(!m_timer.IsTimerFinished())
        {
            return;
        }

        OpenFrontEndScreen.Instance.OpenSurvivorUpgradesScreen(m_id);
    }

    public void Reveal()
    {
        transform.parent.parent.parent.GetComponent<LootManager>().Reveal((transform.GetSiblingIndex() + 1));
    }

    public void Hide()
    {
        if(m_state != CardState.Init)
        {
            m_state = CardState.Init;
            Reset();
        }
    }

    public void Show()
    {
        if(m_state == CardState.Reveal)
        {
            return;
        }

        m_state = CardState.Reveal;
    }

    /// <summary>
    /// At most one rarity flag ends up true. ClearRarity sets all five to false.
    /// </summary>
    private void SetRarity(Animator animator, Rarity rarity)
    {
        if(animator.isInitialized)
        {
            animator.SetBool("common", rarity == Rarity.Common);
            animator.SetBool("uncommon", rarity == Rarity.Uncommon);
            animator.SetBool("rare", rarity == Rarity.Rare);
            animator.SetBool("superrare", rarity == Rarity.SuperRare);
            animator.SetBool("epic", rarity == Rarity.Epic);
        }
    }

    private void ClearRarity(Animator animator)
    {
        if(animator.isInitialized)
        {
            animator.SetBool("common", false);
            animator.SetBool("uncommon", false);
            animator.SetBool("rare", false);
            animator.SetBool("superrare", false);
            animator.SetBool("epic", false);
        }
    }
}

/*
 * Plays a gem-reward animation on a UI object that persists across scenes. Give finds the child
 * objects on first use, optionally fades in an overlay, and starts TickTokens. TickTokens tops up
 * the token pool through InitTokens, then launches one TournamentResultGem per slot toward the top
 * panel's counter icon. Each gem gets the inventory and label Text objects, the starting total and
 * a running total, and writes them itself when it lands. Dismiss stops the sequence, hides every
 * token and panel, and fades the overlay out only if Give asked for it. Dismiss relies on
 * Initialize having run.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TournamentGemGiver : MonoBehaviour
{
    private const int k_maxTokens = 5;

    public delegate void Finished();

    private Transform m_topPanel;

    private RectTransform m_sourceRect;

    private Transform m_holder;
    private GameObject m_overlay;

    private Text m_label;
    private Text m_inventory;

    private bool m_showOverlay;

    /// <summary>
    /// m_spawnDelay and m_lastSpawnPlay throttle PlaySpawnSfx; the arrive pair below does the same
    /// for PlayArriveSfx.
    /// </summary>
    private float m_spawnDelay;
    private float m_lastSpawnPlay;

    private float m_arriveDelay;
    private float m_lastArrivePlay;

    private void Awake()
    {
        // The object survives scene loads, so the references cached by Initialize stay valid
        // between rewards.
        DontDestroyOnLoad(gameObject);
    }

    private bool IsInitialized
    {
        get
        {
            // m_holder doubles as the initialized flag: Give calls Initialize only while it is
            // still null.
            return m_holder != null;
        }
    }

    public void Initialize()
    {
        // Children are looked up by fixed names; a missing child makes Find return null, and the
        // GetComponent or SetActive call that follows then throws.
        m_holder = transform.Find("holder");
        m_sourceRect = transform.Find("source").GetComponent<RectTransform>();
        m_sourceRect.gameObject.SetActive(false);

        m_topPanel = transform.Find("TopPanel");
        m_topPanel.gameObject.SetActive(false);
        m_inventory = m_topPanel.Find("PrestigeCounter/Text").GetComponent<Text>();
        m_label = transform.Find("prestige_label").GetComponent<Text>();
        m_label.gameObject.SetActive(false);

        m_overlay = transform.Find("Overlay").gameObject;
    }

    /// <summary>
    /// Uses the holder's first child as the template and clones it until the holder has k_maxTokens
    /// children, so the template itself becomes token 0. Each frame spends at most maxFrameTime
    /// real seconds cloning, then yields; clones copy the template's inactive state, so they start
    /// hidden.
    /// </summary>
    private IEnumerator InitTokens(float maxFrameTime)
    {
        GameObject prefab = m_holder.GetChild(0).gameObject;
        prefab.SetActive(false);
        while (true)
        {
            float startTime = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup - startTime < maxFrameTime)
            {
                if (m_holder.childCount >= k_maxTokens)
                {
                    yield break;
                }

                GameObject go = Instantiate(prefab);
                go.transform.SetParent(m_holder);
            }

            yield return null;
        }
    }

    /// <summary>
    /// The counter starts at end - tokens; each token adds tokens / spawnCount and the last also adds
    /// the remainder. Example: tokens 12 and 5 children give step 2, so the tokens show 2, 4, 6, 8, 12.
    /// </summary>
    private IEnumerator TickTokens(long end, long tokens, float duration, Finished callback)
    {
        // Runs InitTokens as a nested coroutine and waits for it to finish, giving it one frame's
        // duration of cloning time per frame.
        yield return InitTokens(Time.deltaTime);

        m_topPanel.gameObject.SetActive(true);
        m_sourceRect.gameObject.SetActive(true);
        m_label.gameObject.SetActive(true);

        // Only the world x and y of the source and of the counter icon are kept as the start and
        // end of each flight.
        Vector2 vSource = new Vector2(m_sourceRect.position.x, m_sourceRect.position.y);
        Transform icon = m_topPanel.Find("PrestigeCounter/Icon");
        Vector2 vTarget = new Vector2(icon.position.x, icon.position.y);

        // end is the total after the reward, so previous is the total before it: end 50 and tokens
        // 12 give 38.
        long previous = end - tokens;

        m_label.text = "GEMS" + " x0";
        m_inventory.text = TuningManager.Instance.currencyTuning.Convert(previous);

        // With fewer tokens than slots, each token gets its own gem: 3 tokens and 5 children
        // launch 3 gems with step 1.
        long spawnCount = tokens < m_holder.childCount ? tokens : m_holder.childCount;
        // For example, duration 2 spread over 5 gems launches one gem every 0.4 seconds.
        float spawnRate = duration / spawnCount;

        // current is the running total handed to each gem, not that gem's own share, so a landing
        // gem can set the counter straight to previous + current.
        long current = 0;
        long step = tokens / spawnCount;
        for (int i = 0; i < spawnCount; i++)
        {
            tokens -= step;
            current += step;
            if (i == spawnCount - 1)
            {
                current += tokens;
                tokens = 0;
            }

            Transform go = m_holder.GetChild(i);
            TournamentResultGem gem = go.GetComponent<TournamentResultGem>();
            gem.Initialize(vSource, vTarget, m_inventory, m_label, previous, current);
            go.gameObject.SetActive(true);

            PlaySpawnSfx();

            // The callback runs after the last wait: 5 gems over 2 seconds finish at 2.0 s, while
            // the last gem, launched at 1.6 s with a one-second flight, lands at 2.6 s.
            yield return new WaitForSeconds(spawnRate);
        }

        // Any remainder from the integer division was already given to the last token, so nothing
        // is left to add here.
        current += tokens;
        tokens = 0;

        // Dismiss calls StopAllCoroutines, so a dismissed sequence never reaches this callback.
        if (callback != null)
        {
            callback();
        }
    }

    private void PlaySpawnSfx()
    {
        // A spawn sound plays only when more than m_spawnDelay seconds of scaled time have passed
        // since the last one.
        if (Time.time > m_lastSpawnPlay + m_spawnDelay)
        {
            SoundManager.Instance.PlaySfxUI(SfxUIEvent.Prestige_Token_Spawned);
            m_lastSpawnPlay = Time.time;
        }
    }

    private void PlayArriveSfx()
    {
        if (Time.time > m_lastArrivePlay + m_arriveDelay)
        {
            SoundManager.Instance.PlaySfxUI(SfxUIEvent.Prestige_Token_Collected);
            m_lastArrivePlay = Time.time;
        }
    }

    /// <summary>
    /// tokens is the reward amount and end is the total after it; the launch sequence always spans
    /// 2 seconds.
    /// </summary>
    public void Give(long end, long tokens, bool showOverlay = false, Finished callback = null)
    {
        if (!IsInitialized)
        {
            Initialize();
        }

        m_showOverlay = showOverlay;
        if (m_showOverlay)
        {
            m_overlay.GetComponent<FadeScript>().FadeIn(0.25f);
        }

        StartCoroutine(TickTokens(end, tokens, 2f, callback));
    }

    public void Dismiss()
    {
        // Coroutines are stopped before the tokens are hidden, so TickTokens cannot activate
        // another gem afterwards.
        StopAllCoroutines();
        foreach (Transform child in m_holder)
        {
            child.gameObject.SetActive(false);
        }

        if (m_showOverlay)
        {
            m_overlay.GetComponent<FadeScript>().FadeOut(0.25f);
            m_showOverlay = false;
        }

        m_topPanel.gameObject.SetActive(false);
        m_sourceRect.gameObject.SetActive(false);
        m_label.gameObject.SetActive(false);
    }
}

/*
 * Plays a prestige-token reward animation on a UI object that persists across scenes. Give finds
 * its children on first use, optionally fades in an overlay, and starts TickTokens. TickTokens
 * clones the holder's template up to k_maxTokens children through InitTokens, then activates one
 * PrestigeCrate per slot. Each crate gets the flight start and end, the counter and label Text
 * objects, the starting total and a running total. Dismiss halts the sequence, hides all tokens
 * and panels, and fades the overlay out only if Give asked for it; Initialize must have run first.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TournamentPrestigeGiver : MonoBehaviour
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
    /// The spawn and arrive pairs throttle their sounds: each stores a minimum gap and the time its
    /// sound last played.
    /// </summary>
    private float m_spawnDelay;
    private float m_lastSpawnPlay;

    private float m_arriveDelay;
    private float m_lastArrivePlay;

    private void Awake()
    {
        // Survives scene loads, so the references cached by Initialize stay valid.
        DontDestroyOnLoad(gameObject);
    }

    private bool IsInitialized
    {
        get
        {
            // m_holder doubles as the initialized flag that Give checks before calling Initialize.
            return m_holder != null;
        }
    }

    public void Initialize()
    {
        // Children are found by fixed names; a missing one makes the next GetComponent or
        // SetActive call throw.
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
    /// Clones the holder's first child until the holder has k_maxTokens children, so the template
    /// itself is token 0. Each frame spends at most maxFrameTime real seconds cloning before
    /// yielding, and clones start inactive like the template.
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
    /// The counter starts at end - tokens and each token adds tokens / spawnCount. Example: 7
    /// tokens and 5 children give step 1, and the last token adds the rest, so it shows 7.
    /// </summary>
    private IEnumerator TickTokens(long end, long tokens, float duration, Finished callback)
    {
        // Waits for InitTokens as a nested coroutine, allowing it one frame's duration of cloning
        // per frame.
        yield return InitTokens(Time.deltaTime);

        m_topPanel.gameObject.SetActive(true);
        m_sourceRect.gameObject.SetActive(true);
        m_label.gameObject.SetActive(true);

        Vector2 vSource = new Vector2(m_sourceRect.position.x, m_sourceRect.position.y);
        Transform icon = m_topPanel.Find("PrestigeCounter/Icon");
        Vector2 vTarget = new Vector2(icon.position.x, icon.position.y);

        // end is the total after the reward, so previous is the total before it: end 30 and tokens
        // 7 give 23.
        long previous = end - tokens;

        // The label starts at zero; each crate receives it and the counter for its own updates.
        m_label.text = TextTableManager.Instance.GetText("$crate_prestige") + " x0";
        m_inventory.text = TuningManager.Instance.currencyTuning.Convert(previous);

        // With fewer tokens than slots, each token gets its own crate: 2 tokens and 5 children
        // launch 2 crates.
        long spawnCount = tokens < m_holder.childCount ? tokens : m_holder.childCount;
        // For example, 2 seconds over 5 crates launches one crate every 0.4 seconds.
        float spawnRate = duration / spawnCount;

        // current is the running total passed to each crate, not that crate's own share.
        long current = 0;
        long step = tokens / spawnCount;
        for (int i = 0; i < spawnCount; i++)
        {
            if (i == spawnCount - 1)
            {
                // The last crate takes everything left, so the final current always equals the
                // full reward, even when tokens do not divide evenly.
                step = tokens;
            }
            tokens -= step;
            current += step;

            Transform go = m_holder.GetChild(i);
            PrestigeCrate prestigeCrate = go.GetComponent<PrestigeCrate>();
            prestigeCrate.Initialize(vSource, vTarget, m_inventory, m_label, previous, current);
            go.gameObject.SetActive(true);

            PlaySpawnSfx();

            // The callback follows the final wait, about duration seconds after the first launch.
            yield return new WaitForSeconds(spawnRate);
        }

        // The last token has already taken the remainder, so this adds nothing.
        current += tokens;
        tokens = 0;

        // Dismiss stops all coroutines, so a dismissed sequence never reaches the callback.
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
        // Coroutines are stopped first, so TickTokens cannot activate another crate after the loop
        // hides them.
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

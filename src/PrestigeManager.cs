/*
 * Plays the animation for prestige tokens earned in the last run. It hides the main UI panels and
 * fades in a dark overlay. Then up to ten pooled tokens fly from a source point to the prestige
 * counter, each adding its share to the coin display as it lands, with a rising "X n" label per
 * token. Afterwards the overlay fades, and input, panels and UI updates come back. Awake starts
 * Initialize before ShowPrestige. The coroutine runs up to its first yield at once, so the UI
 * references are set before the fade begins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PrestigeManager : MonoBehaviour
{
    private List<GameObject> m_ui;
    private GameObject m_overlay;
    private GameObject m_tokenPrefab;
    private GameObject m_textPrefab;
    private Animator m_animator;
    private CoinDisplayScript m_coin;
    private long m_current;
    private long m_valuePerToken;
    private long m_valueForFirstToken;
    private bool m_atFirst;
    private GameObject m_source;
    private GameObject m_target;
    private Transform m_prestigeCounter;
    private bool m_shouldTrigger;
    
    public long m_tokens = 50;
    public static float s_textSpeed = 100.0f;
    public float speed = 100.0f;

    private void Awake()
    {
        StartCoroutine(Initialize());
        ShowPrestige();
    }

    private IEnumerator Initialize()
    {
        // A GameObject named "UI" with these children is required. Any missing one throws here.
        var ui = GameObject.Find("UI");

        m_ui = new List<GameObject>();
        m_ui.Add(ui.transform.Find("ContextualContentPanel").gameObject);
        m_ui.Add(ui.transform.Find("ControlPanelFrame").gameObject);
        m_ui.Add(ui.transform.Find("RunPanelFrame").gameObject);

        m_overlay = ui.transform.Find("base_overlay").gameObject;
        m_coin = ui.transform.Find("TopPanel").GetComponent<CoinDisplayScript>();
        m_prestigeCounter = ui.transform.Find("TopPanel/PrestigeCounter/Icon");
        m_animator = m_prestigeCounter.GetComponent<Animator>();

        m_target = transform.Find("target").gameObject;
        // Copying the icon's layout values under the icon's own parent puts the target on the
        // counter. Moving it back under this object keeps its world position.
        m_target.GetComponent<RectTransform>().SetParent(m_prestigeCounter.parent);

        var target = m_target.GetComponent<RectTransform>();
        var original = m_prestigeCounter.GetComponent<RectTransform>();

        target.anchoredPosition = original.anchoredPosition;
        target.anchorMax = original.anchorMax;
        target.anchorMin = original.anchorMin;
        target.offsetMax = original.offsetMax;
        target.offsetMin = original.offsetMin;
        target.pivot = original.pivot;
        target.sizeDelta = original.sizeDelta;
        target.SetParent(transform);
        target.SetAsFirstSibling();

        m_source = transform.Find("source").gameObject;

        // Both prefabs load asynchronously while the coroutine waits a frame at a time. A pool of
        // each is then made under its holder.
        ResourceRequest req = Resources.LoadAsync<GameObject>("prestige_token");

        while (!req.isDone)
        {
            yield return null;
        }

        m_tokenPrefab = req.asset as GameObject;
        ObjectPoolManager.Instance.CreatePool(m_tokenPrefab, transform.Find("holder"), 40, 50, true, null);

        req = Resources.LoadAsync<GameObject>("prestige_text");

        while (!req.isDone)
        {
            yield return null;
        }

        m_textPrefab = req.asset as GameObject;
        ObjectPoolManager.Instance.CreatePool(m_textPrefab, transform.Find("text_holder"), 40, 50, true, null);
    }

    private void Update()
    {
        // The counter animation is triggered from Update once per frame, however many tokens
        // landed since the last frame.
        if (m_shouldTrigger && m_animator != null)
        {
            m_animator.SetTrigger("got_prestige");
            m_shouldTrigger = false;
        }
    }

    public void ReceivePrestige()
    {
        m_shouldTrigger = true;
        // Every token adds the per-token share, and the first one to land also adds the remainder.
        // For 23 tokens that is 2 each, plus 3 on the first, which totals 23.
        m_current += m_valuePerToken;

        if (m_atFirst)
        {
            m_atFirst = false;
            m_current += m_valueForFirstToken;
        }

        m_coin.SetPrestigeToken(m_current);
    }

    [ContextMenu("fire")]
    public void ShowPrestige()
    {
        // The speed is copied to a static field so every rising label uses it.
        s_textSpeed = speed;

        // Get tokens you won last time you went to prestige
        m_tokens = LocalPlayer.Instance.LastRunPrestigeEarned;
        
        // The animation runs only for a positive count while the transition flag is set. A count
        // of zero just clears the flag, and a negative count does nothing.
        if(m_tokens > 0 && GameAppStateManager.Instance.m_data.ShowingPrestigeTransition)
        {
            StartCoroutine(FadeIn());
        }
        else if(m_tokens == 0)
        {
            GameAppStateManager.Instance.m_data.ShowingPrestigeTransition = false;
        }
    }

    private IEnumerator FadeIn()
    {
        foreach (var ui in m_ui)
        {
            ui.SetActive(false);
        }

        m_coin.SetShouldUpdateUI(false);

        // Start with prevous amount in coin display 
        m_current = LocalPlayer.Instance.prestigeTokens - m_tokens;

        if (m_current < 0)
        {
            m_current = 0;
        }

        m_coin.SetPrestigeToken(m_current);
        GameAppStateManager.Instance.m_input.SetInputEnabled(false);

        float counter = 0.0f;
        float duration = 2.0f;

        var image = m_overlay.GetComponent<UnityEngine.UI.Image>();
        image.gameObject.SetActive(true);

        float t = Mathf.Clamp01(counter / duration);

        // The overlay alpha is counter/2 s. It stops once that reaches 0.8, after about 1.6 s, so
        // the last alpha written is just below 0.8.
        while (t < 0.8f)
        {
            image.color = new Color(0.0f, 0.0f, 0.0f, t);
            counter += Time.deltaTime;

            t = Mathf.Clamp01(counter / duration);

            yield return null;
        }

        m_source.SetActive(true);
        StartCoroutine(RewardTokens());
    }

    private IEnumerator FadeOut()
    {
        m_source.SetActive(false);
        
        float counter = 0.0f;
        float duration = 2.0f;

        var image = m_overlay.GetComponent<UnityEngine.UI.Image>();

        float t = Mathf.Clamp01(counter / duration);

        // Here the alpha falls from 1 as 1 − t. The loop ends near 0.2, and the overlay is then
        // deactivated.
        while (t < 0.8f)
        {
            image.color = new Color(0.0f, 0.0f, 0.0f, 1.0f - t);
            counter += Time.deltaTime;

            t = Mathf.Clamp01(counter / duration);

            yield return null;
        }

        image.gameObject.SetActive(false);
        GameAppStateManager.Instance.m_input.SetInputEnabled(true);
        GameAppStateManager.Instance.m_data.ShowingPrestigeTransition = false;

        foreach (var ui in m_ui)
        {
            ui.SetActive(true);
        }

        m_coin.SetShouldUpdateUI(true);
    }

    private IEnumerator RewardTokens()
    {
        var rect = m_source.GetComponent<RectTransform>();
        // The start point is moved right by half the source's width, and the end point left and up
        // by half the target's size. Both are then shifted down by half this object's height.
        var source = new Vector2(rect.anchoredPosition.x + (rect.rect.width * 0.5f), rect.anchoredPosition.y);

        source.y -= transform.GetComponent<RectTransform>().rect.height * 0.5f;

        rect = m_target.GetComponent<RectTransform>();
        var target = new Vector2(rect.anchoredPosition.x - (rect.rect.width * 0.5f), rect.anchoredPosition.y + (rect.rect.height * 0.5f));

        target.y -= transform.GetComponent<RectTransform>().rect.height * 0.5f;

        int iterations = 10;

        // With fewer than ten tokens, each token is worth 1, so 4 tokens give 4 flights with no
        // remainder.
        if (m_tokens < iterations)
        {
            iterations = System.Convert.ToInt32(m_tokens);
        }

        m_valuePerToken = m_tokens / iterations;
        m_valueForFirstToken = m_tokens % iterations;
        m_atFirst = true;

        for (int i = 0; i < iterations; i++)
        {
            // A pool that has no object to give skips that token's flight or label. The loop still
            // waits its 0.1 s.
            var token = ObjectPoolManager.Instance.GetObject(m_tokenPrefab.name);

            if (token)
            {
                token.GetComponent<PrestigeReceive>().Initialize(this, source, target);
            }

            var text = ObjectPoolManager.Instance.GetObject(m_textPrefab.name);

            if (text)
            {
                // Labels show running totals. For 23 tokens the first reads "X 5" and the tenth
                // reads "X 23".
                text.GetComponent<PrestigeTokenReceiveText>().SetText("X " + ((i + 1) * m_valuePerToken + m_valueForFirstToken));
                text.transform.SetAsLastSibling();
            }

            yield return new WaitForSeconds(0.1f);
        }

        // The fade-out starts a fixed second after the last token is launched. It does not wait
        // for the tokens to land.
        yield return new WaitForSeconds(1.0f);

        StartCoroutine(FadeOut());
    }
}

/*
 * Turns hits into floating damage numbers. The bullet and explosion handlers pick a direction,
 * colour and scale, and CreateFadeTextObj takes a pooled text prefab, places it over the world hit
 * point on this canvas and sets its text. A critical hit adds a separate "CRITICAL" label above
 * the number. The class also holds fade and flash references and passes active-ability popups to
 * their controller.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    private static UIManager _instance;

    public GameObject m_fadeTextPrefab;
    public GameObject m_criticalTextPrefab;

    public FadeScript m_screenFade;
    public FadeScript m_overlayFade;
    public FadeScript m_reloadFlash;
    public FadeScript m_reloadDoneFlash;
    public ReloadButtonTextFlasher m_reloadTextFlasher;
    public FadeScript m_vignetteFade;

    //active ability stage popup
    public ActiveAbilityPopupController m_activeAbilityPopupController;
    public FadeScript m_activeAbilityScreenFade;

    public GameObject m_reloadButton;

    private RectTransform m_canvasRect;

    public float m_reloadFlashTime = 0.35f;
    public float m_reloadDoneFlashTime = 0.35f;

    public Vector3 m_criticalOffset = new Vector3(0, 0.55f, 0);
    public Vector3 m_leaderScale = Vector3.one;
    public Vector3 m_survivorScale = 0.5f * Vector3.one;

    public Color m_damageTextColor = Color.red;
    public Color m_cirticalHitTextColor = Color.yellow;
    public Color m_defaultHitTextColor = Color.gray;


    public Vector3 k_start = Vector3.left;
    public Vector3 k_end = Vector3.up;

    float m_speed = 3.25f;

    public static UIManager Instance
    {
        get
        {
            // Looked up lazily with FindObjectOfType and then cached. It returns null, and tries
            // again on the next call, while no UIManager exists.
            if (_instance == null)
            {
                _instance = FindObjectOfType<UIManager>();
            }

            return _instance;
        }
    }

    // Use this for initialization
    void Start()
    {
        //populate the object pool with this object
        ObjectPoolManager.Instance.CreatePool(m_fadeTextPrefab, transform, 1, 200);
        // Both pools are parented to this canvas, and CreateFadeTextObj later asks for objects
        // from them by prefab name.
        ObjectPoolManager.Instance.CreatePool(m_criticalTextPrefab, transform, 1, 10);

        //cache rect transform of this canvas
        m_canvasRect = GetComponent<RectTransform>();
    }

    public GameObject CreateFadeTextObj(string a_prefabName, string a_text, Vector3 a_pos, Color a_color)
    {
        // Depends on Start having run, because m_canvasRect is cached there.
        Vector2 screenpoint = Camera.main.WorldToViewportPoint(a_pos);
        // Viewport coordinates run from 0 to 1, and subtracting half the canvas size makes them
        // relative to the centre. For example, x of 0.75 on a canvas 1080 wide gives 0.75*1080 -
        // 540 = 270.
        Vector2 normPos = new Vector2(screenpoint.x * m_canvasRect.sizeDelta.x - m_canvasRect.sizeDelta.x * 0.5f, screenpoint.y * m_canvasRect.sizeDelta.y - m_canvasRect.sizeDelta.y * 0.5f);

        GameObject go = ObjectPoolManager.Instance.GetObject(a_prefabName);
        RectTransform rectTransform = go.GetComponent<RectTransform>();

        rectTransform.localScale = new Vector3(1.0f,1.0f,1.0f);
        // The pooled root is sized to the whole canvas, then moved to the hit point.
        rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, m_canvasRect.sizeDelta.x);
        rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, m_canvasRect.sizeDelta.y);

        rectTransform.anchoredPosition = normPos;

        // The text and the Animator are expected on the first child, not on the pooled root.
        GameObject content = rectTransform.GetChild(0).gameObject;
        Text txt = content.GetComponent<Text>();
        txt.text = a_text;
        txt.color = a_color;

        Animator anim = content.GetComponent<Animator>();
        anim.Play(0);
        return go;
    }

    // Display critical hit text followed by the damage amount
    public void ShowCriticalDamage(Vector3 a_position, int a_damage, Vector3 a_direction, Color a_color)
    {
        // The label is raised by m_criticalOffset above the hit. The number that follows is always
        // drawn at unit scale, whoever fired.
        GameObject critical = CreateFadeTextObj(m_criticalTextPrefab.name, "CRITICAL", a_position + m_criticalOffset, a_color);
        DamageTextScript dts = critical.GetComponent<DamageTextScript>();
        if (dts)
        {
            dts.Init(a_direction, m_speed);
        }

        ShowHitDamage(a_position, a_damage, a_direction, a_color, Vector3.one);
    }

    public void ShowHitDamage(Vector3 a_position, int a_damage, Vector3 a_direction, Color a_color, Vector3 a_scale)
    {
        GameObject dmgDisplay = CreateFadeTextObj(m_fadeTextPrefab.name, a_damage.ToString(), a_position, a_color);
        dmgDisplay.transform.localScale = a_scale;
        DamageTextScript dts = dmgDisplay.GetComponent<DamageTextScript>();
        if (dts)
        {
            dts.Init(a_direction, m_speed);
        }
    }

    public void ShowBulletDamage(IBullet a_bullet, float a_t)
    {
        // With the default left and up vectors, a_t of 0 gives left, 1 gives up, and 0.5 gives
        // about (-0.71, 0.71, 0).
        Vector3 dir = Vector3.Slerp(k_start, k_end, a_t);

        // Only leader bullets can show as critical. Other bullets use m_defaultHitTextColor and
        // the smaller m_survivorScale.
        if (a_bullet.IsFromLeader && a_bullet.CriticalHit)
        {
            ShowCriticalDamage(a_bullet.HitLocation, a_bullet.Damage, dir, m_cirticalHitTextColor);
        } 
        else if (a_bullet.IsFromLeader)
        {
            ShowHitDamage(a_bullet.HitLocation, a_bullet.Damage, dir, m_damageTextColor, m_leaderScale);
        }
        else
        {
            ShowHitDamage(a_bullet.HitLocation, a_bullet.Damage, dir, m_defaultHitTextColor, m_survivorScale);
        }
    }

    public void ShowExplosiveDamage(IExplosion a_explosion, Vector3 a_location)
    {
        // Numbers fly away from the blast centre. A location equal to it gives a zero direction,
        // because Unity's normalized returns zero for very small vectors.
        Vector3 dir = (a_location - a_explosion.GroundZeroLocation).normalized;
        if (a_explosion.CriticalHit)
        {
            ShowCriticalDamage(a_location, a_explosion.Damage, dir, m_cirticalHitTextColor);
        } 
        else
        {
            ShowHitDamage(a_location, a_explosion.Damage, dir, m_damageTextColor, Vector3.one);
        }
    }

    // Method for active ability stage popups
    public void ShowActiveAbility(GameObject a_popup)
    {
        m_activeAbilityPopupController.ShowPopup(a_popup);
    }

    public bool IsPopupActive()
    {
        return m_activeAbilityPopupController.IsActive;
    }
}

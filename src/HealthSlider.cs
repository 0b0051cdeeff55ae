/*
 * Draws a health bar whose fill colour and cutoff follow value. When value drops, a highlight
 * replaces the background and the bar shakes for one second. The shake replays a 17-point offset
 * table built once in Awake by random midpoint displacement. Awake gives the fill its own material
 * copy, so colour and cutoff changes affect only this bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthSlider : MonoBehaviour
{
    const float kAnimateDuration = 1.0f;

    Material m_material = null;
    GameObject m_bgObject = null;
    GameObject m_highlightObject = null;
    GameObject m_fillObject = null;

    float m_animateTime = 0.0f;

    private const int kMaxShakeOffsets = 17;
    /// <summary>
    /// Offsets for one shake period: indexes 0, 4, 8, 12 and 16 are zero, and the points between
    /// them are filled in recursively.
    /// </summary>
    Vector3[] m_shakeOffsets = new Vector3[kMaxShakeOffsets];

    const int kShakePeriodMS = 500; // period length in ms

    int m_shakeTime = 0;
    Vector3 m_shakeOffset = Vector3.zero;
    Vector3 m_origPos = Vector3.zero;

    [SerializeField]
    private float m_value = 1;
    public float value
    {
        get
        {
            return m_value;
        }
        set
        {
            // The animation is checked before m_value is overwritten, so it can compare the new
            // value with the old one.
            AnimateValueChange(value);
            UpdateColor(value);
            m_value = value;
        }
    }
    
    public Color m_healthyColor = Color.green;
    public Color m_damageColor = Color.red;
    public float m_damageThreshold = 0.2f;


    private void UpdateColor(float a_value)
    {
        if (m_material != null)
        {
            // Maps value above the damage threshold to a green amount. With threshold 0.2, value
            // 0.6 gives (0.6 − 0.2) / 0.8 = 0.5, halfway between red and green. Values at or below
            // 0.2 are fully red.
            float lerp = Mathf.Clamp01((a_value - m_damageThreshold) / (1.0f - m_damageThreshold));
            m_material.color = Color.Lerp(m_damageColor, m_healthyColor, lerp);
            m_material.SetFloat("_Cutoff", a_value);
        }
    }

    private void AnimateValueChange(float newValue)
    {
        // Only decreases start the highlight-and-shake animation; increases just recolour.
        if (m_fillObject && (newValue < m_value))
        {
            var image = m_fillObject.GetComponent<Image>();
            image.material.SetFloat("_Cutoff", value);
            m_bgObject.SetActive(false);
            m_highlightObject.SetActive(true);
            m_animateTime = kAnimateDuration;
        }
    }

    private void MakeShakePoint( int index1, int index2, int maxRadius )
    {
        // Sets the middle point to the average of the two ends plus a random offset of radius
        // maxRadius, with the x part halved. Each half is then recursed with two thirds of the
        // radius, truncated. For example, (0, 4, 8) sets index 2 with radius 8, then indexes 1 and
        // 3 with radius 5.
        int indexMiddle = ( index1 + index2 ) / 2;

        if( maxRadius == 0 )
        {
            m_shakeOffsets[indexMiddle].x = ( m_shakeOffsets[index1].x + m_shakeOffsets[index2].x ) / 2f;
            m_shakeOffsets[indexMiddle].y = ( m_shakeOffsets[index1].y + m_shakeOffsets[index2].y ) / 2f;
        }
        else
        {
            float angle = UnityEngine.Random.value * Mathf.PI * 2f;
            m_shakeOffsets[indexMiddle].x = ( m_shakeOffsets[index1].x + m_shakeOffsets[index2].x ) / 2f + Mathf.Cos( angle ) / 2f * maxRadius;
            m_shakeOffsets[indexMiddle].y = ( m_shakeOffsets[index1].y + m_shakeOffsets[index2].y ) / 2f + Mathf.Sin( angle ) * maxRadius;
        }

        if( index1 < indexMiddle - 1 )
        {
            MakeShakePoint( index1, indexMiddle, (int)( maxRadius * 2f / 3f ) );
        }    
        if( indexMiddle < index2 - 1 )
        {
            MakeShakePoint( indexMiddle, index2, (int)( maxRadius * 2f / 3f ) );
        }
    }

    /// <summary>
    /// Each quarter of the period has its own starting radius of 8, 6, 4 and 3, so the shake dies
    /// down across the period.
    /// </summary>
    private void MakeShakePoints()
    {
        m_shakeOffsets[0] =  Vector3.zero;
        m_shakeOffsets[4] =  Vector3.zero;
        m_shakeOffsets[8] =  Vector3.zero;
        m_shakeOffsets[12] = Vector3.zero;
        m_shakeOffsets[16] = Vector3.zero;

        MakeShakePoint( 0, 4, 8 );
        MakeShakePoint( 4, 8, 6 );
        MakeShakePoint( 8, 12, 4 );
        MakeShakePoint( 12, 16, 3 );
    }

    private Transform FindDeepChild(Transform parent, string name)
    {
        // Find by direct child in same level of hierarchy, to avoid missed hits using the script's own child string, such as bg & highlight
        Transform t = parent.Find(name);
        if (t)
            return t;

        foreach(Transform child in parent)
        {
            t = FindDeepChild(child, name);
            if (t)
                return t;
        }

        return null;
    }

    private void Awake()
    {
        m_origPos = this.GetComponent<RectTransform>().localPosition;
        MakeShakePoints();

        Transform bg = FindDeepChild(transform, "background");
        if (bg) m_bgObject = bg.gameObject;

        Transform highlight = FindDeepChild(transform, "highlight");
        if (highlight) m_highlightObject = highlight.gameObject;

        Transform fill = FindDeepChild(transform, "fill");
        if (fill) m_fillObject = fill.gameObject;

        // Setup fill material
        if(m_fillObject)
        {
            Image image = m_fillObject.GetComponent<Image>();
            // The material is copied so changing colour and cutoff does not change other bars that
            // share it.
            m_material = Instantiate(image.material);
            image.material = m_material;
            UpdateColor(value);
        }
    }

    private void Update()
    {
        if (m_animateTime > 0.0f)
        {
            m_animateTime -= Time.deltaTime;
            if (m_animateTime <= 0.0f)
            {
                // Reset to original position                
                GetComponent<RectTransform>().localPosition = m_origPos;

                m_highlightObject.SetActive(false);
                m_bgObject.SetActive(true);
            }
            else
            {
                m_shakeTime += (int)(Time.deltaTime * 1000.0f);
                // m_shakeTime wraps within a 500 ms period and is mapped onto indexes 0 to 16. For
                // example, 250 ms gives 250 × 16 / 500 = index 8.
                if( m_shakeTime > kShakePeriodMS ) m_shakeTime -= kShakePeriodMS;
                m_shakeOffset = m_shakeOffsets[m_shakeTime * (kMaxShakeOffsets - 1) / kShakePeriodMS];
                RectTransform rt = GetComponent<RectTransform>();
                // Offsets are divided by 150, so a radius-8 point moves the bar about 0.05 local
                // units.
                rt.localPosition = m_origPos + m_shakeOffset / 150f;
            }
        }
    }
}

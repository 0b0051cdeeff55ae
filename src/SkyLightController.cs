/*
 * Blends the sky, road and optional cloud materials between day (0) and night (1) through their
 * shared _day_to_night value, either instantly or over time. It also scrolls the road texture,
 * continuously or for a set duration.
 */
using System.Collections;

using UnityEngine;

public class SkyLightController : MonoBehaviour 
{
    public bool IsInTransition {get; private set;}

    public Material m_sky;
    public Material m_road;
    public Material m_cloud;

    void UpdateMaterialValue(float a_value)
    {
        m_sky.SetFloat("_day_to_night", a_value);
        m_road.SetFloat("_day_to_night", a_value);

        if(m_cloud)
        {
            m_cloud.SetFloat("_day_to_night", a_value);
        }
    }

    public void SetDayTime()
    {
        UpdateMaterialValue(0);
    }

    public void TransistionToDay(float duration)
    {
        StartCoroutine(Transition(1, 0, duration));
    }

    public void SetNightTime()
    {
        UpdateMaterialValue(1);
    }

    public void TransitionToNight(float duration)
    {
        StartCoroutine(Transition(0, 1, duration));
    }

    IEnumerator Transition(float start, float end, float duration)
    {
        IsInTransition = true;
        float current = 0;
        UpdateMaterialValue(start);
        float t = 0;
        // A zero duration skips the loop and jumps straight to the end value.
        while (current < duration)
        {
            yield return null;
            current += Time.deltaTime;
            // t always runs 0 to 1 or 1 to 0, so it matches start and end only for the 0 and 1
            // values passed above; after 0.5 s of a 2 s fade, night gives 0.25 and day gives 0.75.
            t = start < end ? Mathf.Clamp01(current / duration): 1-Mathf.Clamp01(current / duration);
            UpdateMaterialValue(t);
        }
        UpdateMaterialValue(end);
        IsInTransition = false;

    }

    float m_speed;

    public void SetScrollSpeed(float speed)
    {
        m_speed = speed;
    }

    public void RoadScroll(float speed, float duration)
    {
        StartCoroutine(UpdateRoad(speed, duration));
    }

    IEnumerator UpdateRoad(float speed, float duration)
    {
        Vector2 offset = m_road.GetTextureOffset("_day");

        while (duration > 0)
        {
            // Repeat wraps the offset into the range 0 to 1, and both textures get the same offset
            // so they stay aligned.
            offset.x = Mathf.Repeat(offset.x + speed * Time.deltaTime, 1);

            m_road.SetTextureOffset("_day", offset);
            m_road.SetTextureOffset("_night", offset);

            duration -= Time.deltaTime;

            yield return null;
        }

    }

    void Update()
    {
        // A speed of zero or below stops the continuous scroll.
        if (m_speed > 0) {

            Vector2 offset = m_road.GetTextureOffset("_day");

            offset.x = Mathf.Repeat(offset.x + m_speed * Time.deltaTime, 1);

            m_road.SetTextureOffset("_day", offset);
            m_road.SetTextureOffset("_night", offset);
        }
    }

}

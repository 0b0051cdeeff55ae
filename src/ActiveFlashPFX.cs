/*
 * Ability effect that, on activation, spawns a flash prefab on the road and passes it to
 * AirStrikeBomb in flash mode with the activation duration. Deactivation does nothing.
 */
using UnityEngine;
using ManagedProperties;

public class ActiveFlashPFX : ActivePFX {

    public GameObject m_flashbangPfxPrefab;

    #region Public Internals
    public float Modifier {
        get {
            return LocalPlayer.Instance.team[m_data.m_slot].active.current;
        }
    }
    #endregion

    #region ActivePFX
    public override void Init(ActiveAbilityData a_data) {
        base.Init(a_data);
    }
    #endregion Overrides

    public override void OnActivate(float a_duration)
    {
        if (m_flashbangPfxPrefab)
        {
            GameObject tempPfx = Instantiate(m_flashbangPfxPrefab);
            // Each flash instance lives 10 s, regardless of the ability's duration.
            Destroy(tempPfx, 10f);

            BackgroundSceneManager.Instance.AttachNodeToRoad(tempPfx.transform);

            // Placed at x 0, y 0, with the depth z the location system gives for y 0.
            Vector3 flashPosition = new Vector3(0, 0, 0);
            flashPosition.z = LocationSystem.Instance.GetDepthPosition(flashPosition.y);
            tempPfx.transform.position = flashPosition;
            AirStrikeBomb airStrikeBomb = tempPfx.AddComponent<AirStrikeBomb>();
            // Starts immediately. The modifier is 1 minus the survivor's current value, floored at
            // 0; for example, 0.3 gives 0.7.
            airStrikeBomb.Initialize(0f, Mathf.Max(0f, 1f - Modifier), a_duration);
        }
    }

    public override void OnDeactivate()
    {
    }
}

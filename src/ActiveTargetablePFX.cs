/*
 * Air-strike effect for touch-targeted abilities. Activation shows an airplane, and each touch
 * fires a bomb at the touched point. On deactivation, any targets left unused while the stage is
 * live are fired automatically at random points in m_targetArea. Each bomb is an AirStrikeBomb
 * that receives this class's single AirStrikeExplosion, refreshed with the current damage before
 * every shot.
 */
using UnityEngine;

public class ActiveTargetablePFX : ActivePFX {

    public GameObject m_airplanePfx;
    public GameObject m_bombPfx;
    public SpawnArea m_targetArea;

    public float Radius { get { return m_data.tuning.radius; } }

    public int Damage {
        get {
            // The survivor's value scaled by the explosive bonus and truncated; for example, 100
            // with a bonus of 0.5 gives 150.
            return (int)(LocalPlayer.Instance.team[m_data.m_slot].active.current * (1 + ActiveAbilitiesManager.Instance.GetActiveExplosiveBonus()));
        }
    }

    float m_period = 1f;
    /// <summary>
    /// One instance shared by reference by every bomb this effect fires.
    /// </summary>
    AirStrikeExplosion m_explosion = new AirStrikeExplosion();
    
    public override void Init(ActiveAbilityData a_data) {
        base.Init(a_data);
        m_period = m_data.tuning.period;
    }

    public override void OnActivate(float a_duration)
    {
        if (m_airplanePfx != null)
        {
            GameObject tempPfx = Instantiate(m_airplanePfx);
            Destroy(tempPfx, 10f);
        }
    }

    public override void OnDeactivate() {
        if(m_data.ShouldFire) {
            // Spreads the leftover shots over the tuned period; for example, period 1 with 4
            // targets starts bombs at 0, 0.25, 0.5 and 0.75 s.
            float dt = m_period / m_data.tuning.num;
            float delay = 0f;
            for(int i = 0; i < m_data.TargetRemaining(); ++i) {
                Vector3 pos = LocationSystem.Instance.GetPositionFromSpawnArea(m_targetArea);
                Fire(pos, delay);
                delay += dt;
            }
        }
    }

    public override void OnTargetTouch(Vector3 a_point) {
        // A touch fires immediately, with no delay.
        Fire(a_point);
    }

    private void Fire(Vector3 a_point, float a_delay = 0.0f) {
        m_explosion.Damage = Damage;
        m_explosion.GroundZeroLocation = a_point;
        GameObject tempPfx = Instantiate(m_bombPfx);
        Destroy(tempPfx, 10f);

        BackgroundSceneManager.Instance.AttachNodeToRoad(tempPfx.transform);

        Vector3 bombPosition = a_point;
        bombPosition.z = LocationSystem.Instance.GetDepthPosition(bombPosition.y);
        tempPfx.transform.position = bombPosition;
        AirStrikeBomb airStrikeBomb = tempPfx.AddComponent<AirStrikeBomb>();
        airStrikeBomb.Initialize(a_delay, Radius, m_explosion);
    }

    public class AirStrikeExplosion : IExplosion {
        public int Damage {
            get;
            set;
        }
        public bool CriticalHit {
            get;
            set;
        }
        public Vector3 GroundZeroLocation {
            get;
            set;
        }
    }
}

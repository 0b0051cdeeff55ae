/*
 * Forwards a barrier segment's trigger contacts and explosion damage to the BarrierControl on a
 * parent, after setting the segment's z depth from its y position.
 */
using UnityEngine;

#pragma warning disable 108
public class BarrierSection : MonoBehaviour
{
    private BarrierControl m_barrierControl;

    private void Start()
    {
        if (m_barrierControl == null)
        {
            m_barrierControl = GetComponentInParent<BarrierControl>();
        }

        Transform trans = gameObject.transform;
        float depth = LocationSystem.Instance.GetDepthPosition(trans.position.y);
        trans.position = new Vector3(trans.position.x, trans.position.y, depth);
    }

    void OnTriggerEnter2D(Collider2D a_collision)
    {
        if (m_barrierControl != null && a_collision.CompareTag("zombie_legs"))
        {
            // Only colliders tagged zombie_legs start an attack.
            m_barrierControl.HandleCollision(a_collision);
        }
    }

    public void DoExplosiveDamage(IExplosion a_explosion)
    {
        if (m_barrierControl != null && a_explosion != null)
        {
            Debug.Log("Barrier has explosive damage: " + a_explosion.Damage);

            // Because showExplosion is false, a barrier that survives plays the throttled hit
            // sound instead of the particle effect.
            m_barrierControl.DoDamage(a_explosion.Damage, false); // explosive damage
        }
    }
}

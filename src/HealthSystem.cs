/*
 * Abstract base for health components that hold an IHealth and handle bullet hits through Shot.
 */
using UnityEngine;

public abstract class HealthSystem : MonoBehaviour 
{
	public IHealth m_health;

	public abstract void Shot (IBullet a_bullet);
	public abstract void Init ();
}

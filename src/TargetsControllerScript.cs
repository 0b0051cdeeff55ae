/*
 * Enables or disables every collider in m_colliders together; an empty array changes nothing.
 */
using UnityEngine;

public class TargetsControllerScript : MonoBehaviour
{
	public Collider2D[] m_colliders;

	private void ActivateTargets()
	{
		int num = this.m_colliders.Length;
		for (int i = 0; i < num; i++)
		{
			this.m_colliders[i].enabled = true;
		}
	}

	private void DeactivateTargets()
	{
		int num = this.m_colliders.Length;
		for (int i = 0; i < num; i++)
		{
			this.m_colliders[i].enabled = false;
		}
	}
}

using UnityEngine;

/// <summary>
/// Plays the "got_diamond" animation trigger whenever DiamondManager reports a received diamond.
/// </summary>
public class DiamondReceive : MonoBehaviour
{
	Animator m_animator;

	void Awake()
	{
		m_animator = GetComponent<Animator>();
		//force animator to update, this is due to capy host referencing this component right away
		m_animator.Update(0f);
		DiamondManager.Instance.OnDiamondReceived += OnReceived;
	}

	void OnDestroy()
	{
		// The manager may already be destroyed during teardown, so unsubscribe only if it still
		// exists.
		if ( DiamondManager.Instance )
		{
			DiamondManager.Instance.OnDiamondReceived -= OnReceived;
		}
	}

	void OnReceived()
	{
		m_animator.SetTrigger("got_diamond");
	}
}

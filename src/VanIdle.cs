/*
 * Shows a parked, idling van on the road only when the player started at a nonzero stage and is
 * still on it; otherwise the object destroys itself in Start. When it is kept, it sets the idle
 * trigger, using this object's Animator if none was assigned, and attaches itself to the road.
 */
using UnityEngine;

public class VanIdle : MonoBehaviour
{
    public Animator m_animator;

    // Use this for initialization
    void Start()
    {
        if( LocalPlayer.Instance.startingStage == 0 || LocalPlayer.Instance.startingStage != LocalPlayer.Instance.currentStage)
        {
            Destroy(gameObject);
            return;
        }

        if (m_animator == null)
        {
            m_animator = GetComponent<Animator>();
        }

        if (m_animator != null)
        {
            m_animator.SetTrigger("idle");
        }

        BackgroundSceneManager.Instance.AttachNodeToRoad(transform);

    }
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}

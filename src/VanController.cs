using UnityEngine;

/// <summary>
/// The van puppet of the van scene: plays its drive and crash animations (the idle one is VanIdle's).
/// </summary>
public class VanController : MonoBehaviour
{
    public Animator m_animator;

    void Awake()
    {
        if (m_animator == null)
        {
            m_animator = GetComponentInChildren<Animator>();
        }
    }

    public void Move()
    {
        m_animator.SetTrigger("move");
    }

    public void Crash()
    {
        m_animator.SetTrigger("crash");
    }
}

/*
 * Cleans up a crate object when it is disabled. It hides its effect children and puts its animator
 * back to a neutral state.
 */
using System.Collections.Generic;
using UnityEngine;

public class CrateDisable : MonoBehaviour
{
    private List<Transform> m_pfx;

    private void Awake()
    {
        m_pfx = new List<Transform>();

        foreach(Transform child in transform)
        {
            // Children are matched by the start of their names, and only once, in Awake.
            if(child.name.StartsWith("burst") || child.name.StartsWith("Particle") || child.name.StartsWith("glow_"))
            {
                m_pfx.Add(child);
            }
        }
    }

    private void OnDisable()
    {
        foreach (var fx in m_pfx)
        {
            fx.gameObject.SetActive(false);
        }

        Animator anim = GetComponent<Animator>();

        // The pending reset and tap triggers are cleared and every rarity flag is turned off. A
        // fresh reset trigger is then queued. Each flag name is the rarity's lowercased enum name,
        // so SuperRare becomes "superrare".
        if (anim.isInitialized)
        {
            anim.ResetTrigger("reset");
            anim.ResetTrigger("tap");

            foreach (Rarity rarity in System.Enum.GetValues(typeof(Rarity)))
            {
                anim.SetBool(rarity.ToString().ToLower(), false);
            }

            anim.SetTrigger("reset");
        }
    }

    private void Update()
    {

    }
}

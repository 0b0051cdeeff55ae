/*
 * Both of its Unity hooks have empty bodies, so enabling it changes nothing.
 */
using UnityEngine;

public class CrateOpenSequence : MonoBehaviour
{

    void Awake()
    {
    }

    private void OnEnable()
    {
    }
}

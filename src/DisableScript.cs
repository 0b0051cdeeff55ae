/*
 * Offers a parameterless DisableObj that switches its own GameObject off.
 */
using UnityEngine;

public class DisableScript : MonoBehaviour
{
    void DisableObj()
    {
        gameObject.SetActive(false);
    }
}

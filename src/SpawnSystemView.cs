/*
 * Component whose Start and Update are empty; it holds no state and does nothing.
 */
using UnityEngine;

public class SpawnSystemView : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }
}

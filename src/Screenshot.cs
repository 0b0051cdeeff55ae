/*
 * A component whose per-frame Update has no body, so it does nothing.
 */
using UnityEngine; 

public class Screenshot : MonoBehaviour
{
  void Update()
  {
  }
}

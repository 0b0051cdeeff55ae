// Stand-in for Puppet2D (Puppet2D_GlobalControl): the control of a 2D puppet rig. There is no rig to
// refresh here; it keeps its settings.
using UnityEngine;

public class Puppet2D_GlobalControl : MonoBehaviour
{
    public bool AutoRefresh = true;
}

// Stand-in for the Unity engine (UnityEngine): the kinds of network access.
namespace UnityEngine
{
    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaLocalAreaNetwork = 2
    }
}

// Stand-in for the Unity engine (UnityEngine.Networking): the code names the namespace but calls none of it.
namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
    }
}

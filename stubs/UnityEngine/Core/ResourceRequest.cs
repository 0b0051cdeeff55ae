// Stand-in for the Unity engine (UnityEngine): the result of Resources.LoadAsync (loaded at once).
namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }
}

// Stand-in for the Unity engine (UnityEngine): a data asset object.
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }
}

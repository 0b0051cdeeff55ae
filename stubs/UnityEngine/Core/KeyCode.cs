// Stand-in for the Unity engine (UnityEngine): the keys the code names.
namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27,
        A = 97
    }
}

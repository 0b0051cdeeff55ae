// Stand-in for the Unity engine (UnityEngine.Assertions): the code names the namespace but calls none of it.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}

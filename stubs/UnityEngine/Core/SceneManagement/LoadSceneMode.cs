// Stand-in for the Unity engine (UnityEngine.SceneManagement): how a scene load treats the scenes already loaded.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }
}

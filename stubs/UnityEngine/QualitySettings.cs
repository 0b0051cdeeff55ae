// Stand-in for the Unity engine (UnityEngine): quality settings, kept as set (nothing is drawn).
namespace UnityEngine
{
    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }
}

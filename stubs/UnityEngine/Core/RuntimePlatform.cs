// Stand-in for the Unity engine (UnityEngine): the platforms the code names, and the desktop player this runs as.
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }
}

// Stand-in for the Unity engine (UnityEngine): the device languages the code names.
namespace UnityEngine
{
    public enum SystemLanguage
    {
        English = 10,
        French = 14,
        German = 15,
        Italian = 21,
        Spanish = 34
    }
}

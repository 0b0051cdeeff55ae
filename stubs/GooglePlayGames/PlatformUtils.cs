// Stand-in for the Google Play Games plugin (GooglePlayGames.OurUtils): whether the platform has Play Games.
namespace GooglePlayGames.OurUtils
{
    public static class PlatformUtils
    {
        /// <summary>False: this is no Android device with Play Games.</summary>
        public static bool Supported
        {
            get { return false; }
        }
    }
}

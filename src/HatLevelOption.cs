/// <summary>
/// Theme a hat is worn in: All, or a Level name.
/// </summary>
public enum HatLevelOption
{
    All,
    City
}

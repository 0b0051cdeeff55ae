/// <summary>
/// Achievement ids; Unknown marks an achievement key with no id here.
/// </summary>
public enum AchievementIds
{
    Unknown
}

/// <summary>
/// Achievement ids, named as the achievement keys of the tuning; Unknown marks an achievement key
/// with no id here.
/// </summary>
public enum AchievementIds
{
    Unknown,
    zombies_killed,
    days_survived
}

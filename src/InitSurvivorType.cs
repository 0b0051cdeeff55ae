/// <summary>
/// Choice on the first survivor selection screen.
/// </summary>
public enum InitSurvivorType
{
    Choose,
    Boy,
    Girl
}

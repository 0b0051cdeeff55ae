/// <summary>
/// Survivor sort orders, stepped through in turn.
/// </summary>
public enum SurvivorRankType
{
    Rarity,
    Rank,
    Star
}

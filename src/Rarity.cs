/// <summary>
/// Survivor and item rarity, from lowest to highest.
/// </summary>
public enum Rarity
{
    Common,
    Uncommon,
    Rare,
    SuperRare,
    Epic
}

/// <summary>
/// Tournament phase as the screens show it.
/// </summary>
public enum TournamentState
{
    None,
    Invalid,
    Warmup,
    Active,
    Cooldown,
    Locked
}

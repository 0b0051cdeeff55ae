/// <summary>
/// State of an active ability; Ready is the state a fresh ability starts in.
/// </summary>
public enum ActiveStatus
{
    Ready,
    Active,
    Cooldown
}

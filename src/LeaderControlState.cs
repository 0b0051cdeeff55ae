/// <summary>
/// Who controls the leader; Player is the state a fresh object starts in.
/// </summary>
public enum LeaderControlState
{
    Player,
    AI
}

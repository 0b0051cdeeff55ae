/// <summary>
/// Phase of the van transition.
/// </summary>
public enum VanState
{
    Init,
    Move,
    Crash,
    Stop
}

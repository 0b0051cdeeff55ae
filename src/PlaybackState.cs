/// <summary>
/// Playback of a vignette; Idle is the state a fresh object starts in.
/// </summary>
public enum PlaybackState
{
    Idle,
    Running,
    Paused,
    Stopped
}

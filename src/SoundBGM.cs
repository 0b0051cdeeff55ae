/// <summary>
/// Music phase; None is the start value, so the first TransitionToTitle starts the title music.
/// </summary>
public enum SoundBGM
{
    None,
    Title,
    Van_Sequence,
    Menu,
    Level,
    Boss
}

/// <summary>
/// Phase of the ability popup; Idle is the state a fresh popup starts in.
/// </summary>
public enum AbilityPopupState
{
    Idle,
    FadeIn,
    Intro,
    FadeOut
}

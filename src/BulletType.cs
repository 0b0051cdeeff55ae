/// <summary>
/// Special bullet of a survivor's passive ability; Normal when the passive gives none.
/// </summary>
public enum BulletType
{
    Normal,
    Burn,
    Stun,
    Weaken
}

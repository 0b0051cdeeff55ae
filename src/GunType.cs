/// <summary>
/// Gun kinds; the lower-cased name is the gun's id. Single is the default for an unknown type.
/// </summary>
public enum GunType
{
    Single,
    Burst,
    Spread,
    Auto,
    Aoe
}

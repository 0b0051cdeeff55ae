/// <summary>
/// Background theme of a stage; the lower-cased name is part of its bundle, asset and prefs names.
/// </summary>
public enum Level
{
    Undefined,
    City
}

/// <summary>
/// How the team leader is driven; the int is kept in PlayerPrefs (legacy) and the name is sent to the server.
/// </summary>
public enum AIMode
{
    Play,
    Auto,
    AutoPlus
}

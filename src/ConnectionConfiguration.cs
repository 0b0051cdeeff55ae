using UnityEngine;

/// <summary>
/// Where the game connects: loaded from Resources/config/connectionConfiguration. Initialize makes
/// the asset's flags the ones the static accessors report.
/// </summary>
public class ConnectionConfiguration : ScriptableObject
{
    public string ServerAddress;
    public string GameID;
    public string StageID;
    public bool LiveProduction;
    public bool PlaygroundAuth;

    public static bool IsLiveProduction { get; private set; }
    public static bool UsePlaygroundAuth { get; private set; }

    public void Initialize()
    {
        IsLiveProduction = LiveProduction;
        UsePlaygroundAuth = PlaygroundAuth;
    }
}

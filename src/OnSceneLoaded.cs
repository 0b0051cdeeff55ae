/// <summary>
/// Called once a requested scene has loaded.
/// </summary>
public delegate void OnSceneLoaded();

/// <summary>
/// Runs one cheat.
/// </summary>
public delegate void ExecuteCheat();

/// <summary>
/// Called when a prompt or popup button is pressed.
/// </summary>
public delegate void ButtonPressedHandler();

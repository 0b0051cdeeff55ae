/// <summary>
/// Account used by the editor login. Outside the editor there is no saved choice, so the defaults
/// are used.
/// </summary>
public static class LoginHelper
{
    public static string[] EditorLoginInfo(string defName, string defPass)
    {
        return new string[] { defName, defPass };
    }
}

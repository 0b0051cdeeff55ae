namespace Playground
{
    /// <summary>
    /// The kind of account a player signs in with; the number goes into the auth JSON ("type") and
    /// the PlayerPrefs key playground_1. Guests are Playground accounts with generated credentials,
    /// so GUEST is the same value as PLAYGROUND.
    /// </summary>
    public enum AccountType
    {
        PLAYGROUND = 0,
        GUEST = 0,
        GAME_CENTER = 1,
        GOOGLE = 2,
        FACEBOOK = 3
    }
}

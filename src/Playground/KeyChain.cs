namespace Playground
{
    /// <summary>
    /// The device keychain copy of the account credentials. This platform has no device
    /// keychain, so nothing is ever stored there.
    /// </summary>
    public static class KeyChain
    {
        public static void DeleteInfo()
        {
            // Nothing was stored, so there is nothing to delete.
        }
    }
}

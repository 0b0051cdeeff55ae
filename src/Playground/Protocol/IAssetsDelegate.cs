namespace Playground.Protocol
{
    public interface IAssetsDelegate
    {
        /// <summary>
        /// The named asset package changed on the server.
        /// </summary>
        void OnPackageUpdate(string packageName);
    }
}

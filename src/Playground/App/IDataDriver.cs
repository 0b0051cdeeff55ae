namespace Playground.App
{
    /// <summary>
    /// Turns the game's data (profiles, props, script payloads, assets) into objects and back.
    /// The game sets one as Manager.Driver.
    /// </summary>
    public interface IDataDriver
    {
        object Deserialize(Category category, string type, byte[] data);

        T Deserialize<T>(Category category, string type, byte[] data);

        T Deserialize<T>(byte[] data);

        object Deserialize(byte[] data);

        byte[] Serialize<T>(T data);
    }
}

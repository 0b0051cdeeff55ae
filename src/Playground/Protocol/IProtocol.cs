namespace Playground.Protocol
{
    /// <summary>
    /// Marks a protocol: a handler of one CommType range on the transport manager.
    /// </summary>
    public interface IProtocol
    {
    }
}

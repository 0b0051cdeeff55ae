/*
 * One callback for system errors, giving a reason text with an Error value.
 */
namespace Playground.Protocol
{
    public interface ISysDelegate
    {
        void OnSysError(string reason, Error err);
    }
}

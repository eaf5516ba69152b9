/*
 * Sends a response for a call, carrying an integer response code.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Collaboration
{
    public interface ICallResponder
    {
        void SendResponse(int responseCode);
    }
}

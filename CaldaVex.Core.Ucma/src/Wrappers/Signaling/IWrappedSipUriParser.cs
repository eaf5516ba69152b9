/*
 * Contract for reducing a SIP URI string to its user@host part.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Signaling
{
    public interface IWrappedSipUriParser
    {
        string ExtractUserAtHost(string uri);
    }
}

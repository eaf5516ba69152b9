using Microsoft.Rtc.Signaling;
using CaldaVex.Core.Ucma.Wrappers.Signaling;

namespace CaldaVex.Core.Infrastructure.Ucma50.Signaling
{
    // there's no need for a separation between the interface and the object
    // implementing it, so make this type internal sealed to ensure that it
    // can't be subclassed
    internal sealed class WrappedSipUriParser : IWrappedSipUriParser
    {
        /// <summary>
        /// The result always carries the "sip:" prefix, whatever scheme the input used; parsing
        /// failures come straight from the vendor parser and are not wrapped.
        /// </summary>
        public string ExtractUserAtHost(string uri)
        {
            var parser = new SipUriParser(uri);
            return "sip:" + parser.UserAtHost;
        }
    }
}

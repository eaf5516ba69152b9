using System;
using System.Xml.Linq;

namespace CaldaVex.Core.Ucma.Preferences.Database.Items
{
    /// <summary>
    /// Stored user address, declared in its XML as a SipUri type from a strong-named Endpoint
    /// assembly. The asm and type strings must stay as they are to keep matching that serialized
    /// type.
    /// </summary>
    internal sealed class UserUriPreferenceItem : AbstractChannelUriPreferenceItem
    {
        /// <summary>
        /// Xml data
        /// </summary>
        private const string DefaultXml = "<item name=\"0\" asm=\"Endpoint, Version=3.5.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35\" type=\"Microsoft.Rtc.Chat.Endpoint.Common.SipUri\">\n  <member name=\"AbsoluteUri\" type=\"S.String\" value=\"sip:ds\" />\n</item>";

        /// <summary>
        /// Creates a default instance
        /// </summary>
        public UserUriPreferenceItem()
            : base(DefaultXml)
        {
        }

        /// <summary>
        /// Creates an instance
        /// </summary>
        /// <param name="sipUri">The sip uri</param>
        public UserUriPreferenceItem(Uri sipUri)
            : base(sipUri.AbsoluteUri, DefaultXml)
        {
        }

        /// <summary>
        /// Construtor
        /// </summary>
        /// <param name="sipUri">The sip uri</param>
        public UserUriPreferenceItem(string sipUri)
            : base(sipUri, DefaultXml)
        {
        }

        /// <summary>
        /// Creates a new instance
        /// </summary>
        /// <param name="root">The root</param>
        public UserUriPreferenceItem(XElement root)
            : base(root)
        {
        }
    }
}

using System;
using System.Xml.Linq;

namespace CaldaVex.Core.Ucma.Preferences.Database.Items
{
    /// <summary>
    /// Stored chat room address item, declared in its XML as an S.Uri with a single AbsoluteUri
    /// member.
    /// </summary>
    internal sealed class ChatRoomUriPreferenceItem : AbstractChannelUriPreferenceItem
    {
        /// <summary>
        /// Default xml
        /// </summary>
        private const string DefaultXml = "<item name=\"0\" asm=\"S\" type=\"S.Uri\">\n  <member name=\"AbsoluteUri\" type=\"S.String\" value=\"\" />\n</item>";

        /// <summary>
        /// Creates a default instance
        /// </summary>
        /// <param name="chatRoomUri">The chat room uri</param>
        public ChatRoomUriPreferenceItem(Uri chatRoomUri)
            : base(chatRoomUri.AbsoluteUri, DefaultXml)
        {
        }

        /// <summary>
        /// Creates a new instance
        /// </summary>
        /// <param name="root">The root</param>
        public ChatRoomUriPreferenceItem(XElement root)
            : base(root)
        {
        }
    }
}

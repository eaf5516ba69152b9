/*
 * Holds constants for the XML conversation format: its namespace URI, a minimum client version
 * string, and an RTF content type.
 */
namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    internal static class XmlConversationConstants
    {
        public const string ConversationItemNamespace = "http://schemas.microsoft.com/2008/10/sip/convItems";

        public const string MinSupportedClientVersion = "3.0.0.0";

        public const string ContentType = "text/rtf";
    }
}

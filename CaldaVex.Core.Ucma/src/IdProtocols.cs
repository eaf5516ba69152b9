/*
 * Holds the ID prefixes for user, group and multiparty chat identifiers.
 */
namespace CaldaVex.Core.Ucma
{
    internal static class IdProtocols
    {
        public const string User = "sip:";
        public const string Group = "ma-chan://";
        public const string Multiparty = "ucma-multiparty:";
    }
}

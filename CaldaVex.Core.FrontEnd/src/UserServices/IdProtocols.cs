/*
 * Holds the prefixes that mark kinds of chat ID; ChatTypeResolver matches the two multiparty ones
 * case-insensitively.
 */
namespace CaldaVex.Core.FrontEnd.UserServices {
  internal sealed class IdProtocols {
    public const string ServerMultiparty = "server-multiparty:";
    public const string ClientMultiparty = "client-multiparty:";
    public const string ClientCall = "client-call:";
    public const string ServerCall = "server-call:";
  }
}

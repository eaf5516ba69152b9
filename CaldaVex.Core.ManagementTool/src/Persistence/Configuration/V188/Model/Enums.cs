/*
 * Defines three setting enums for the V188 model; each member's integer value is its zero-based
 * position in the list.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V188.Model
{
    internal enum WebClientTheme
    {
        Classic,
        Lync
    }

    internal enum WebClientView
    {
        Classic,
        Streams,
    }

    internal enum WindowsAuthenticationProtocol
    {
        Ntlm,
        Kerberos
    }
}

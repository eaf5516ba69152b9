/*
 * SIP authentication choices in the V39 model: NTLM as 0, Kerberos as 1.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V39.Model
{
    internal enum SipAuthenticationProtocol
    {
        Ntlm = 0,
        Kerberos = 1
    }
}

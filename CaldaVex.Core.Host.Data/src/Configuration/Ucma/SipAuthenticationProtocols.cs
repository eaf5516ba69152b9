/*
 * Two SIP authentication choices; Ntlm is 0, so it is the default value.
 */
namespace CaldaVex.Core.Host.Data.Configuration.Ucma
{
  public enum SipAuthenticationProtocols
  {
	  Ntlm,

	  Kerberos,
  }
}

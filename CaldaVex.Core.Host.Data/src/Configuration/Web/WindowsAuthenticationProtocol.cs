/*
 * Same two members, in the same order, as SipAuthenticationProtocols, but declared as a separate
 * type.
 */
namespace CaldaVex.Core.Host.Data.Configuration.Web
{
  public enum WindowsAuthenticationProtocol
  {
	  Ntlm,

	  Kerberos,
  }
}

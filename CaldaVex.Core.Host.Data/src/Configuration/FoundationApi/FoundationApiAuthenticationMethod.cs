/*
 * Lists the authentication methods for the FoundationApi module.
 */
namespace CaldaVex.Core.Host.Data.Configuration.FoundationApi
{
		public enum FoundationApiAuthenticationMethod
		{
			Manual,
			Ntlm,
			Windows
		}
}

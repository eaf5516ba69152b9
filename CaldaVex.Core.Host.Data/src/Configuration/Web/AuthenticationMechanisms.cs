/*
 * Flags of login mechanisms; for example, Password | Windows is 3.
 */
using System;

namespace CaldaVex.Core.Host.Data.Configuration.Web
{
	[Flags]
	public enum AuthenticationMechanisms
  {
		None = 0,
	  Password = 1,

	  Windows = 2,

	  PreAuthenticatedHttpHeader = 4,
  }
}

/*
 * Immutable record of a URL reservation request: the port, whether it is HTTPS, and the account it
 * is for.
 */
using CaldaVex.Core.Common.Identity;

namespace CaldaVex.Core.ManagementTool.Infrastructure.Operations
{
	internal sealed class UrlReservation
	{
		public UrlReservation( int port, bool isHttps, IWindowsAccount account )
		{
			Port = port;
			IsHttps = isHttps;
			Account = account;
		}

		public int Port { get; }

		public bool IsHttps { get; }

		public IWindowsAccount Account { get; }

		public override string ToString()
		{
			return string.Format( "[URLReservation: Port='{0}', IsHttps='{1}', Account='{2}']", Port, IsHttps, Account );
		}
	}
}

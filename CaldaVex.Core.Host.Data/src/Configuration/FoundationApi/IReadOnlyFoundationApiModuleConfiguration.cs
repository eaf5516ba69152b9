/*
 * Declares read-only FoundationApi module settings: super user, authentication method, port,
 * security switch, encryption key and channel-search timeout.
 */
using System;

namespace CaldaVex.Core.Host.Data.Configuration.FoundationApi
{
	public interface IReadOnlyFoundationApiModuleConfiguration
	{
		string SuperUser { get; }
		FoundationApiAuthenticationMethod AuthenticationMethod { get; }
		int Port { get; }
		bool SecurityDisabled { get; }
		string EncryptionKey { get; }
		/// <summary>
		/// This is a TimeSpan rather than a raw number, so callers never need to agree on a unit.
		/// </summary>
		TimeSpan SearchChannelsTimeout { get; }
	}
}

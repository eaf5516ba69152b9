/*
 * Exposes the UCMA adaptor's settings for server connection, auto-provisioning, group chat pools,
 * Active Directory lookup, untrusted connections, conversation history, Exchange and session
 * timeouts. Many settings pair a switch with the value it governs, such as
 * UseDefaultActiveDirectoryServerPort with ActiveDirectoryServerPort or UseMultipleGroupChatPools
 * with GroupChatPoolAddresses. IUcmaConfigurationPolicy methods take this interface to ask which
 * of those values apply.
 */
using System;
using System.Collections.Generic;

namespace CaldaVex.Core.Host.Data.Configuration.Ucma
{
  public interface IReadOnlyUcmaAdaptorConfiguration
  {
	  bool IsAutoProvisioningEnabled { get; }

	  string AutoProvisioningApplicationId { get; }

	  UcmaServerVersion ServerVersion { get; }

	  string ServerName { get; }

	  int ServerPort { get; }

	  int ListenPort { get; }

	  bool IsGroupChatAutoProvisioningEnabled { get; }

	  string LookupServerAddress { get; }

	  bool UseMultipleGroupChatPools { get; }

		/// <summary>
		/// Unlike every other member here this has a setter, so code holding only this read-only
		/// interface can still replace the pool address list.
		/// </summary>
		IEnumerable<string> GroupChatPoolAddresses { get; set; }

		bool IsActiveDirectoryAutodiscoveryEnabled { get; }

		string ActiveDirectoryForestName { get; }

		string ActiveDirectoryServerName { get; }

		bool UseDefaultActiveDirectoryServerPort { get; }

		int ActiveDirectoryServerPort { get; }

		TimeSpan ActiveDirectoryTimeout { get; }

		bool UseDefaultActiveDirectoryNamingContext { get; }

		string ActiveDirectoryNamingContext { get; }

		string ActiveDirectorySearchFilterTemplate { get; }

		string ActiveDirectoryDefaultDomain { get; }

		bool IsActiveDirectoryRestrictByGroupMembershipEnabled { get; }

		string ActiveDirectoryRestrictedGroupDistinguishedName { get; }

		string LocalPreferencesRepositoryDirectory { get; }

		string LocalServerHostname { get; }

		bool UseUntrustedConnection { get; }

		bool IsUntrustedConnectionTransportSecurityDisabled { get; }

		/// <summary>
		/// SipAuthenticationProtocols has two members, and its default value is Ntlm.
		/// </summary>
		SipAuthenticationProtocols UntrustedConnectionAuthenticationProtocol { get; }

		string CertificateThumbprint { get; }
		bool IsConversationHistorySavingEnabled { get; }
		bool IsConversationHistoryLoadingEnabled { get; }
		string CustomPreferencesRepositoryDirectory { get; }
		bool IsExchangeWebServicesAutodiscoveryEnabled { get; }
		bool UseDefaultExchangeAutodiscoverUrls { get; }

		IEnumerable<string> ExchangeAutodiscoverUrls { get; }

		string ExchangeWebServicesUrl { get; }
		string PrivateFileTransferCacheDirectory { get; }
		TimeSpan IdleSessionTimeout { get; }
		TimeSpan AwaySessionTimeout { get; }
		bool DeclineIncomingConversationsWhileAway { get; }
  }
}

using System;
using CaldaVex.Core.Host.Data.Configuration.Ucma;

namespace CaldaVex.Core.ManagementTool.Model
{
	/// <summary>
	/// The configuration of the UCMA adaptor for a FCS instance in the guest virtual machine.
	/// </summary>
	internal sealed class CloneableUcmaAdaptorConfiguration : UcmaAdaptorConfiguration, IReadOnlyUcmaAdaptorManagementConfiguration, ICloneable
	{
		/// <summary>
		/// Creates a deep copy of this instance.
		/// </summary>
		/// <returns>A deep copy of the configuration.</returns>
		public object Clone()
		{
			// When adding new fields, keep properties in same order as IUcmaAdaptorConfiguration.
			return new CloneableUcmaAdaptorConfiguration
			{
				ActiveDirectoryForestName = this.ActiveDirectoryForestName,
				ActiveDirectoryNamingContext = this.ActiveDirectoryNamingContext,
				ActiveDirectoryServerName = this.ActiveDirectoryServerName,
				ActiveDirectoryServerPort = this.ActiveDirectoryServerPort,
				ActiveDirectoryTimeout = this.ActiveDirectoryTimeout,
				AutoProvisioningApplicationId = this.AutoProvisioningApplicationId,
				CertificateThumbprint = this.CertificateThumbprint,
				UntrustedConnectionAuthenticationProtocol = this.UntrustedConnectionAuthenticationProtocol,
				IsUntrustedConnectionTransportSecurityDisabled = this.IsUntrustedConnectionTransportSecurityDisabled,
				IsActiveDirectoryAutodiscoveryEnabled = this.IsActiveDirectoryAutodiscoveryEnabled,
				IsAutoProvisioningEnabled = this.IsAutoProvisioningEnabled,
				UseUntrustedConnection = this.UseUntrustedConnection,
				IsGroupChatAutoProvisioningEnabled = this.IsGroupChatAutoProvisioningEnabled,
				ListenPort = this.ListenPort,
				LocalPreferencesRepositoryDirectory = this.LocalPreferencesRepositoryDirectory,
				LocalServerHostname = this.LocalServerHostname,
				LookupServerAddress = this.LookupServerAddress,
				ServerName = this.ServerName,
				ServerPort = this.ServerPort,
				ServerVersion = this.ServerVersion,
				UseDefaultActiveDirectoryNamingContext = this.UseDefaultActiveDirectoryNamingContext,
				UseDefaultActiveDirectoryServerPort = this.UseDefaultActiveDirectoryServerPort,
				ActiveDirectorySearchFilterTemplate = this.ActiveDirectorySearchFilterTemplate,
				ActiveDirectoryDefaultDomain = this.ActiveDirectoryDefaultDomain,
				IsActiveDirectoryRestrictByGroupMembershipEnabled = this.IsActiveDirectoryRestrictByGroupMembershipEnabled,
				ActiveDirectoryRestrictedGroupDistinguishedName = this.ActiveDirectoryRestrictedGroupDistinguishedName,
				IsConversationHistorySavingEnabled = this.IsConversationHistorySavingEnabled,
				IsConversationHistoryLoadingEnabled = this.IsConversationHistoryLoadingEnabled,
				CustomPreferencesRepositoryDirectory = this.CustomPreferencesRepositoryDirectory,
				IsExchangeWebServicesAutodiscoveryEnabled = this.IsExchangeWebServicesAutodiscoveryEnabled,
				UseDefaultExchangeAutodiscoverUrls = this.UseDefaultExchangeAutodiscoverUrls,
				ExchangeAutodiscoverUrls = this.ExchangeAutodiscoverUrls,
				ExchangeWebServicesUrl = this.ExchangeWebServicesUrl,
				PrivateFileTransferCacheDirectory = this.PrivateFileTransferCacheDirectory,
				IdleSessionTimeout = this.IdleSessionTimeout,
				AwaySessionTimeout = this.AwaySessionTimeout,
				DeclineIncomingConversationsWhileAway = this.DeclineIncomingConversationsWhileAway,
				UseMultipleGroupChatPools = this.UseMultipleGroupChatPools,
				GroupChatPoolAddresses = this.GroupChatPoolAddresses,
			};
		}
	}
}

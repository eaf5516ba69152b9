/*
 * Lists UCMA adaptor validation failures for auto-provisioning, group chat addresses, Active
 * Directory, directories, ports, certificate, Exchange URLs, server-version compatibility and
 * session timeouts.
 */
namespace CaldaVex.Core.Host.Data.Configuration.Ucma
{
  /// <summary>
  /// No member has an explicit value, so each number is its position; inserting a member shifts
  /// every later number.
  /// </summary>
  public enum UcmaValidationErrorCode
  {
		AutoProvisioningNotSupported,

		AutoprovisionApplicationIdNotSupplied,

		GroupChatLookupServerAddressNotSpecified,

		GroupChatLookUpServerAddressNotValidSipUri,

		/// <summary>
		/// The plural code covers the GroupChatPoolAddresses list as a whole, while the two
		/// singular codes after it concern one entry of that list.
		/// </summary>
		GroupChatPoolAddressesNotSpecified,

		GroupChatPoolAddressNotSpecified,

		GroupChatPoolAddressNotValidSipUri,

		ActiveDirectoryRestrictedMembershipGroupIsNotSpecified,

		ActiveDirectoryForestNameNotSpecified,

		ActiveDirectoryServerNameNotSpecified,

		ActiveDirectoryServerPortInvalid,

		ActiveDirectoryTimeoutInvalid,

		ActiveDirectoryNamingContextNotSpecified,

		ActiveDirectorySearchFilterTemplateNotSpecified,

		ActiveDirectorySearchFilterTemplateInvalid,

		CustomPreferencesDirectoryInvalid,

		DebugModeEnabled,

		ListenPortInvalid,

		LocalServerHostnameNotSupplied,

		LocalPreferencesRepositoryPathNotSupplied,

		PlatformCertificateNotSupplied,

		PrivateFileTransferCacheDirectoryInvalid,

		ServerNameNotSupplied,

		ServerPortInvalid,

		ExchangeWebServicesUrlNotSupplied,

		ExchangeWebServicesUrlInvalid,

		ExchangeAutodiscoverUrlNotSupplied,
		ExchangeAutodiscoverUrlInvalid,
		ExchangeAutodiscoverUrlsNotSupplied,
		PrivateFileTransfersRequiresCompatibleUcmaServerVersion,

		AudioModalityRequiresCompatibleUcmaServerVersion,

		InvalidIdleSessionTimeout,

		InvalidAwaySessionTimeout,
  }
}

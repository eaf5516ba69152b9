/*
 * Declares what the selected modules expect and support as a whole. This includes application,
 * claim and device types; feature support flags; and the licence validation rules.
 * IModuleConfigurationDependencyPolicyProvider builds it, and the general and group-alias policies
 * use it as input.
 */
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.Host.Data.Licensing;

namespace CaldaVex.Core.Host.Data.Configuration
{
	public interface IModuleConfigurationDependencyPolicy
	{
		IEnumerable<ApplicationType> ExpectedApplicationTypes { get; }
		IEnumerable<string> ExpectedIdentityClaimTypes { get; }
		bool AddInsEnabled { get; }
		bool AreCustomPreferencesSupported { get; }
		bool IsThrottlingSupported { get; }
		bool IsFileUploadingSupported { get; }
		bool IsNetworkProxySupported { get; }
		bool IsModalitySelectionSupported { get; }
		bool IsConversationHistoryLoadingSavingSupported { get; }
		bool IsAudioCallingSupported { get; }
		bool IsSettingUserPhotoSupported { get; }
		bool IsDecliningIncomingConversationsWhileAwayApplicable { get; }
		bool IsSettingGroupAliasesSupported { get; }

		/// <summary>
		/// These rules validate a LicenseCollection and report LicenseValidationErrorCode values,
		/// so the licences that are required can depend on the module set.
		/// </summary>
		IEnumerable<IValidationRule<LicenseCollection, LicenseValidationErrorCode>> LicensesValidationRules { get; }
		IEnumerable<ExpectedDeviceType> ExpectedDeviceTypes { get; }
	}
}

/*
 * Declares the decisions about general features. Each feature is split into tiers that differ by
 * the inputs they take. Applicable methods take only the module dependency policy. Available
 * methods usually also take the general configuration. EffectivelyEnabled methods take both.
 */
namespace CaldaVex.Core.Host.Data.Configuration.General
{
	public interface IGeneralConfigurationPolicy
	{
		/// <summary>
		/// Both of these take only the dependency policy, so their result can follow from the
		/// module set without reading general settings.
		/// </summary>
		bool IsFileUploadingApplicable(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy);
		bool IsThrottlingApplicable(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy);
		bool IsOptionalInstantMessagingApplicable(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy);
		bool IsOptionalGroupChatApplicable(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy);

		/// <summary>
		/// The optional modality checks combine the dependency policy with the general
		/// configuration. The non-optional checks below take only the configuration.
		/// </summary>
		bool IsOptionalInstantMessagingAvailable(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, IReadOnlyGeneralConfiguration generalConfiguration);
		bool IsOptionalGroupChatAvailable(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, IReadOnlyGeneralConfiguration generalConfiguration);
		bool IsInstantMessagingAvailable(IReadOnlyGeneralConfiguration generalConfiguration);
		bool IsGroupChatAvailable(IReadOnlyGeneralConfiguration generalConfiguration);

		/// <summary>
		/// This returns user-level flags (InstantMessaging = 1, GroupChat = 2) derived from the
		/// general configuration alone.
		/// </summary>
		UserConfigurableModalities GetEffectiveOptionalModalitites(IReadOnlyGeneralConfiguration generalConfiguration);
		bool IsInstantMessagingEffectivelyEnabled(IReadOnlyGeneralConfiguration generalConfiguration);
		bool IsGroupChatEffectivelyEnabled(IReadOnlyGeneralConfiguration generalConfiguration);
		bool IsOptionalInstantMessagingEffectivelyEnabled(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, IReadOnlyGeneralConfiguration generalConfiguration);
		bool IsOptionalGroupChatEffectivelyEnabled(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, IReadOnlyGeneralConfiguration generalConfiguration);

		/// <summary>
		/// Audio follows the same three tiers as the other modalities.
		/// </summary>
		bool IsAudioCallingApplicable(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy);
		bool IsAudioCallingAvailable(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, IReadOnlyGeneralConfiguration generalConfiguration);
		bool IsAudioCallingEffectivelyEnabled(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, IReadOnlyGeneralConfiguration generalConfiguration);
		/// <summary>
		/// Unlike the other Available methods, this one takes only the dependency policy.
		/// </summary>
		bool IsSetUserPhotoAvailable(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy);
		bool IsSetUserPhotoEffectivelyEnabled(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, IReadOnlyGeneralConfiguration generalConfiguration);
		bool IsSetUserPhotoApplicable(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy);
		
		/// <summary>
		/// Private file transfer follows the same three tiers.
		/// </summary>
		bool IsPrivateFileTransferApplicable(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy);
		bool IsPrivateFileTransferAvailable(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, IReadOnlyGeneralConfiguration generalConfiguration);

		bool IsPrivateFileTransferEffectivelyEnabled(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, IReadOnlyGeneralConfiguration generalConfiguration);
	}
}

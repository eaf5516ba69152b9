/*
 * Edits the general settings page by reading and writing a CloneableGeneralConfiguration directly.
 * Numeric properties are plain pass-throughs, while modality switches toggle single bits of the
 * AdminConfigurableModalities or OptionalModalities flags. The field visibility and enablement
 * properties, and the getters of every boolean on/off property, are not stored. They are
 * recomputed on each read from IGeneralConfigurationPolicy, often together with
 * IModuleConfigurationDependencyPolicy, so DoHandleConfigurationUpdate re-raises PropertyChanged
 * for them to make bindings query the policy again. Validation error codes are tied to property
 * names once, in the constructor.
 */
using System.Diagnostics.CodeAnalysis;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Host.Data.Configuration;
using CaldaVex.Core.Host.Data.Configuration.General;
using CaldaVex.Core.ManagementTool.Model;
using CaldaVex.Core.ManagementTool.Properties;
using CaldaVex.Core.ManagementTool.ViewModels.Validation;

namespace CaldaVex.Core.ManagementTool.ViewModels.General
{
    internal sealed class GeneralConfigurationViewModel : AbstractValidatingPageViewModel
    {
        /// <summary>
        /// Holds the values this page edits; every setter writes into it immediately.
        /// </summary>
        private readonly CloneableGeneralConfiguration configuration;
        /// <summary>
        /// Passed to the general policy on most visibility and enablement queries; this class never
        /// reads it directly.
        /// </summary>
        private readonly IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy;
        private readonly IGeneralConfigurationPolicy generalConfigurationPolicy;

        public GeneralConfigurationViewModel(CloneableGeneralConfiguration configuration, IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy,
            IValidationErrorCodeProvider errorCodeProvider, IValidationErrorCodeFormatter errorCodeFormatter, IConfigurationValidationManager configurationValidationManager,
            IConfigurationUpdateNotifier configurationUpdateNotifier, IGeneralConfigurationPolicy generalConfigurationPolicy) :
            base(TextResources.GeneralConfigurationTitle, TextResources.GeneralConfigurationDescription, errorCodeFormatter, errorCodeProvider,
                configurationValidationManager, configurationUpdateNotifier)
        {
            AssertionHelper.NotNull(configuration, nameof(configuration));
            AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, nameof(moduleConfigurationDependencyPolicy));
            AssertionHelper.NotNull(generalConfigurationPolicy, nameof(generalConfigurationPolicy));

            this.configuration = configuration;
            this.moduleConfigurationDependencyPolicy = moduleConfigurationDependencyPolicy;
            this.generalConfigurationPolicy = generalConfigurationPolicy;

            AddPropertyToErrorMappings();
        }

        /// <summary>
        /// Visibility properties take only the module dependency policy, so edits on this page do
        /// not change them; they are refreshed from DoHandleConfigurationUpdate.
        /// </summary>
        public bool IsFileUploadingFieldVisible => generalConfigurationPolicy.IsFileUploadingApplicable(moduleConfigurationDependencyPolicy);

        public bool IsThrottlingFieldVisible => generalConfigurationPolicy.IsThrottlingApplicable(moduleConfigurationDependencyPolicy);

        public bool IsInstantMessagingOptionalFieldVisible => generalConfigurationPolicy.IsOptionalInstantMessagingApplicable(moduleConfigurationDependencyPolicy);

        public bool IsGroupChatOptionalFieldVisible => generalConfigurationPolicy.IsOptionalGroupChatApplicable(moduleConfigurationDependencyPolicy);

        public bool IsSetUserPhotoEnabledFieldVisible => generalConfigurationPolicy.IsSetUserPhotoApplicable(moduleConfigurationDependencyPolicy);

        public bool IsPrivateFileTransferFieldVisible => generalConfigurationPolicy.IsPrivateFileTransferApplicable(moduleConfigurationDependencyPolicy);

        /// <summary>
        /// These enablement properties also pass the configuration, so their result can depend on
        /// the values currently being edited here.
        /// </summary>
        public bool IsInstantMessagingOptionalFieldEnabled => generalConfigurationPolicy.IsOptionalInstantMessagingAvailable(moduleConfigurationDependencyPolicy, configuration);
        public bool IsGroupChatOptionalFieldEnabled => generalConfigurationPolicy.IsOptionalGroupChatAvailable(moduleConfigurationDependencyPolicy, configuration);

        /// <summary>
        /// Unlike its neighbours, this one takes only the module dependency policy and not the
        /// configuration.
        /// </summary>
        public bool IsSetUserPhotoFieldEnabled => generalConfigurationPolicy.IsSetUserPhotoAvailable(moduleConfigurationDependencyPolicy);

        /// <summary>
        /// These two take only the configuration and not the module dependency policy.
        /// </summary>
        public bool IsGroupChatFieldEnabled => generalConfigurationPolicy.IsGroupChatAvailable(configuration);
        public bool IsInstantMessagingFieldEnabled => generalConfigurationPolicy.IsInstantMessagingAvailable(configuration);

        public bool IsPrivateFileTransferFieldEnabled => generalConfigurationPolicy.IsPrivateFileTransferAvailable(moduleConfigurationDependencyPolicy, configuration);

        public bool IsAudioCallingFieldVisible => generalConfigurationPolicy.IsAudioCallingApplicable(moduleConfigurationDependencyPolicy);

        public bool IsAudioCallingFieldEnabled => generalConfigurationPolicy.IsAudioCallingAvailable(moduleConfigurationDependencyPolicy, configuration);

        public bool IsAudioCallingEnabled
        {
            // The getter returns the policy's effective state, which can differ from the stored
            // Audio bit, while the setter compares against the stored bit. So writing false while
            // the getter shows false still clears a set Audio bit.
            get => generalConfigurationPolicy.IsAudioCallingEffectivelyEnabled(moduleConfigurationDependencyPolicy, configuration);
            set
            {
                // The early return guarantees that the stored bit differs from value, so the XOR
                // below always flips it toward value. With InstantMessaging|Audio set, writing
                // false clears Audio and leaves InstantMessaging.
                if (configuration.AdminConfigurableModalities.HasFlag(AdminConfigurableModalities.Audio) == value)
                    return;

                configuration.AdminConfigurableModalities ^= AdminConfigurableModalities.Audio;
                NotifyConfigurationChanged(nameof(IsAudioCallingEnabled));
            }
        }

        public bool IsSetUserPhotoEnabled
        {
            // Like the modality switches, the getter reads the policy's effective value while the
            // setter compares the raw IsSetUserPhotoEnabled flag.
            get => generalConfigurationPolicy.IsSetUserPhotoEffectivelyEnabled(moduleConfigurationDependencyPolicy, configuration);

            set
            {
                if (configuration.IsSetUserPhotoEnabled == value)
                    return;

                configuration.IsSetUserPhotoEnabled = value;
                NotifyConfigurationChanged(nameof(IsSetUserPhotoEnabled));
            }
        }

        /// <summary>
        /// Plain pass-through value; range checks happen in validation, reported under
        /// GeneralValidationErrorCode.InformationServicePortNotValid.
        /// </summary>
        public int InfoServicePort
        {
            get => configuration.InfoServicePort;
            set
            {
                if (configuration.InfoServicePort == value)
                    return;

                configuration.InfoServicePort = value;
                NotifyConfigurationChanged(nameof(InfoServicePort));
            }
        }

        public int MaximumConcurrentDownloads
        {
            // The count properties are pass-throughs that accept negative values; validation
            // reports those under the LessThanZero codes mapped at the end of the class.
            get => configuration.MaximumConcurrentDownloads;
            set
            {
                if (configuration.MaximumConcurrentDownloads == value)
                    return;

                configuration.MaximumConcurrentDownloads = value;
                NotifyConfigurationChanged(nameof(MaximumConcurrentDownloads));
            }
        }

        public int MaximumConcurrentUploads
        {
            get => configuration.MaximumConcurrentUploads;
            set
            {
                if (configuration.MaximumConcurrentUploads == value)
                    return;

                configuration.MaximumConcurrentUploads = value;
                NotifyConfigurationChanged(nameof(MaximumConcurrentUploads));
            }
        }

        public int MaximumUploadFileSizeInKB
        {
            // Stored and exposed in kilobytes; no unit conversion happens here, only the casing of
            // the member name differs.
            get => configuration.MaximumUploadFileSizeInKb;
            set
            {
                if (configuration.MaximumUploadFileSizeInKb == value)
                    return;

                configuration.MaximumUploadFileSizeInKb = value;
                NotifyConfigurationChanged(nameof(MaximumUploadFileSizeInKB));
            }
        }

        public bool IsInstantMessagingEnabled
        {
            // Reads the effective state from the configuration alone, unlike audio and private
            // file transfer, which also consult the module dependency policy.
            get => generalConfigurationPolicy.IsInstantMessagingEffectivelyEnabled(configuration);
            set
            {
                if (configuration.AdminConfigurableModalities.HasFlag(AdminConfigurableModalities.InstantMessaging) == value)
                    return;

                // Example: with InstantMessaging|GroupChat stored, writing false finds HasFlag
                // true, so the XOR removes InstantMessaging and leaves GroupChat, and writing
                // false again returns early.
                configuration.AdminConfigurableModalities ^= AdminConfigurableModalities.InstantMessaging;
                NotifyConfigurationChanged(nameof(IsInstantMessagingEnabled));
            }
        }

        public bool IsPrivateFileTransferEnabled
        {
            get => generalConfigurationPolicy.IsPrivateFileTransferEffectivelyEnabled(moduleConfigurationDependencyPolicy, configuration);
            set
            {
                if (configuration.AdminConfigurableModalities.HasFlag(AdminConfigurableModalities.PrivateFileTransfer) == value)
                    return;

                configuration.AdminConfigurableModalities ^= AdminConfigurableModalities.PrivateFileTransfer;
                NotifyConfigurationChanged(nameof(IsPrivateFileTransferEnabled));
            }
        }

        public bool IsGroupChatEnabled
        {
            get => generalConfigurationPolicy.IsGroupChatEffectivelyEnabled(configuration);
            set
            {
                if (configuration.AdminConfigurableModalities.HasFlag(AdminConfigurableModalities.GroupChat) == value)
                    return;

                configuration.AdminConfigurableModalities ^= AdminConfigurableModalities.GroupChat;
                NotifyConfigurationChanged(nameof(IsGroupChatEnabled));
            }
        }

        public bool IsInstantMessagingOptional
        {
            get => generalConfigurationPolicy.IsOptionalInstantMessagingEffectivelyEnabled(moduleConfigurationDependencyPolicy, configuration);
            set
            {
                // Optional switches use the separate OptionalModalities flags with
                // UserConfigurableModalities values, so making a modality optional leaves its bit
                // in AdminConfigurableModalities untouched.
                if (configuration.OptionalModalities.HasFlag(UserConfigurableModalities.InstantMessaging) == value)
                    return;

                configuration.OptionalModalities ^= UserConfigurableModalities.InstantMessaging;
                NotifyConfigurationChanged(nameof(IsInstantMessagingOptional));
            }
        }

        public bool IsGroupChatOptional
        {
            get => generalConfigurationPolicy.IsOptionalGroupChatEffectivelyEnabled(moduleConfigurationDependencyPolicy, configuration);
            set
            {
                if (configuration.OptionalModalities.HasFlag(UserConfigurableModalities.GroupChat) == value)
                    return;

                configuration.OptionalModalities ^= UserConfigurableModalities.GroupChat;
                NotifyConfigurationChanged(nameof(IsGroupChatOptional));
            }
        }

        public int MaximumMessageLength
        {
            get => configuration.MaximumMessageLength;
            set
            {
                if (configuration.MaximumMessageLength == value)
                    return;

                configuration.MaximumMessageLength = value;
                NotifyConfigurationChanged(nameof(MaximumMessageLength));
            }
        }
        
        public int MaximumStoryLength
        {
            get => configuration.MaximumStoryLength;
            set
            {
                // The relation to MaximumMessageLength is not checked here; validation reports it
                // under MaximumStoryLengthLessThanMaximumMessageLength, mapped to this property.
                if (configuration.MaximumStoryLength == value)
                    return;

                configuration.MaximumStoryLength = value;
                NotifyConfigurationChanged(nameof(MaximumStoryLength));
            }
        }

        [SuppressMessage("ReSharper", "RedundantNameQualifier")]
        protected override void DoHandleConfigurationUpdate()
        {
            // Re-raises every Is...FieldVisible and Is...FieldEnabled property, plus the five
            // on/off getters that take the module dependency policy. IsInstantMessagingEnabled and
            // IsGroupChatEnabled, whose getters read only the configuration, are not raised here.
            RaisePropertyChanged(nameof(IsFileUploadingFieldVisible));
            RaisePropertyChanged(nameof(IsThrottlingFieldVisible));
            RaisePropertyChanged(nameof(IsInstantMessagingOptionalFieldVisible));
            RaisePropertyChanged(nameof(IsGroupChatOptionalFieldVisible));
            RaisePropertyChanged(nameof(IsSetUserPhotoEnabledFieldVisible));
            RaisePropertyChanged(nameof(IsInstantMessagingOptionalFieldEnabled));
            RaisePropertyChanged(nameof(IsGroupChatOptionalFieldEnabled));
            RaisePropertyChanged(nameof(IsGroupChatFieldEnabled));
            RaisePropertyChanged(nameof(IsInstantMessagingFieldEnabled));
            RaisePropertyChanged(nameof(IsSetUserPhotoFieldEnabled));
            RaisePropertyChanged(nameof(IsInstantMessagingOptional));
            RaisePropertyChanged(nameof(IsGroupChatOptional));
            RaisePropertyChanged(nameof(IsAudioCallingFieldVisible));
            RaisePropertyChanged(nameof(IsAudioCallingFieldEnabled));
            RaisePropertyChanged(nameof(IsSetUserPhotoEnabled));
            RaisePropertyChanged(nameof(IsPrivateFileTransferFieldVisible));
            RaisePropertyChanged(nameof(IsPrivateFileTransferFieldEnabled));
            RaisePropertyChanged(nameof(IsPrivateFileTransferEnabled));
            RaisePropertyChanged(nameof(IsAudioCallingEnabled));
        }

        private void AddPropertyToErrorMappings()
        {
            // Each code is tied to one property name. The at-least-one-modality rule goes to
            // IsInstantMessagingEnabled, and the two rules requiring instant messaging go to the
            // audio and private file transfer switches that trigger them.
            AddErrorMapping(GeneralValidationErrorCode.InformationServicePortNotValid, nameof(InfoServicePort));
            AddErrorMapping(GeneralValidationErrorCode.MaximumConcurrentDownloadsLessThanZero, nameof(MaximumConcurrentDownloads));
            AddErrorMapping(GeneralValidationErrorCode.MaximumConcurrentUploadsLessThanZero, nameof(MaximumConcurrentUploads));
            AddErrorMapping(GeneralValidationErrorCode.MaximumUploadFileSizeLessThanZero, nameof(MaximumUploadFileSizeInKB));
            AddErrorMapping(GeneralValidationErrorCode.AtLeastOneModalityMustBeEnabled, nameof(IsInstantMessagingEnabled));
            AddErrorMapping(GeneralValidationErrorCode.MaximumMessageLengthLessThanZero, nameof(MaximumMessageLength));
            AddErrorMapping(GeneralValidationErrorCode.MaximumStoryLengthLessThanMaximumMessageLength, nameof(MaximumStoryLength));
            AddErrorMapping(GeneralValidationErrorCode.InstantMessagingMustBeEnabledWhenAudioIsEnabled, nameof(IsAudioCallingEnabled));
            AddErrorMapping(GeneralValidationErrorCode.InstantMessagingMustBeEnabledWhenPrivateFileTransferIsEnabled, nameof(IsPrivateFileTransferEnabled));
        }
    }
}

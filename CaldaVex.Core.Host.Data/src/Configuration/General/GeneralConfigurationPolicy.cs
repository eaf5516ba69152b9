using System;
using System.Linq;

using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Host.Data.Configuration.General
{
    /// <summary>
    /// Provides an object that describes general configuration rules.
    /// Allowing applications to understand system behavior with respect to general configuration.
    /// </summary>
    public sealed class GeneralConfigurationPolicy : IGeneralConfigurationPolicy
    {
        #region IGeneralConfigurationPolicy implementation

        /// <summary>
        /// Determines whether file uploading configuration is applicable to the provided <see cref="IModuleConfigurationDependencyPolicy"/>.
        /// </summary>
        /// <param name="moduleConfigurationDependencyPolicy">The module configuration dependency policy.</param>
        /// <returns>
        ///   <c>true</c> if file uploading configuration is applicable; otherwise <c>false</c>.
        /// </returns>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="moduleConfigurationDependencyPolicy" /> is <c>null</c>.</exception>
        public bool IsFileUploadingApplicable(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy)
        {
            // Private file transfer applicability reads this same IsFileUploadingSupported value.
            AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, nameof(moduleConfigurationDependencyPolicy));

            return moduleConfigurationDependencyPolicy.IsFileUploadingSupported;
        }

        /// <summary>
        /// Determines whether throttling configuration is applicable to the provided <see cref="IModuleConfigurationDependencyPolicy"/>.
        /// </summary>
        /// <param name="moduleConfigurationDependencyPolicy">The module configuration dependency policy.</param>
        /// <returns>
        ///   <c>true</c> if throttling configuration is applicable; otherwise <c>false</c>.
        /// </returns>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="moduleConfigurationDependencyPolicy" /> is <c>null</c>.</exception>
        public bool IsThrottlingApplicable(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy)
        {
            AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, nameof(moduleConfigurationDependencyPolicy));

            return moduleConfigurationDependencyPolicy.IsThrottlingSupported;
        }

        /// <summary>
        /// Determines whether instant messaging is optional to the provided <see cref="IModuleConfigurationDependencyPolicy" />.
        /// </summary>
        /// <param name="moduleConfigurationDependencyPolicy">The moduleConfigurationDependencyPolicy.</param>
        /// <returns>
        ///   <c>true</c> if instant message is optional; otherwise <c>false</c>.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">moduleConfigurationDependencyPolicy</exception>
        public bool IsOptionalInstantMessagingApplicable(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy)
        {
            AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, nameof(moduleConfigurationDependencyPolicy));

            // Optional instant messaging and optional group chat both hinge on
            // IsModalitySelectionSupported.
            return moduleConfigurationDependencyPolicy.IsModalitySelectionSupported;
        }

        /// <summary>
        /// Determines whether group chat is optional to the provided <see cref="IModuleConfigurationDependencyPolicy"/>.
        /// </summary>
        /// <param name="moduleConfigurationDependencyPolicy">The module configuration dependency policy.</param>
        /// <returns>
        ///   <c>true</c> if group chat is optional; otherwise <c>false</c>.
        /// </returns>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="moduleConfigurationDependencyPolicy"/> is <c>null</c>.</exception>
        public bool IsOptionalGroupChatApplicable(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy)
        {
            AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, nameof(moduleConfigurationDependencyPolicy));

            return moduleConfigurationDependencyPolicy.IsModalitySelectionSupported;
        }

        /// <summary>
        /// Determines whether optional instant messaging feature is available given a <see cref="IModuleConfigurationDependencyPolicy"/> and the modalities available.
        /// </summary>
        /// <param name="moduleConfigurationDependencyPolicy">The module configuration dependency policy.</param>
        /// <param name="generalConfiguration">The general configuration.</param>
        /// <returns>
        ///   <c>true</c> if optional instant messaging is available; otherwise <c>false</c>.
        /// </returns>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="moduleConfigurationDependencyPolicy"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="generalConfiguration"/> is null.</exception>
        public bool IsOptionalInstantMessagingAvailable(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, IReadOnlyGeneralConfiguration generalConfiguration)
        {
            AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, nameof(moduleConfigurationDependencyPolicy));
            AssertionHelper.NotNull(generalConfiguration, nameof(generalConfiguration));

            // HasFlag with a combined value requires both bits. Optional modalities are offered
            // only when the admin enabled both instant messaging and group chat.
            return IsOptionalInstantMessagingApplicable(moduleConfigurationDependencyPolicy) && generalConfiguration.AdminConfigurableModalities.HasFlag(AdminConfigurableModalities.InstantMessaging | AdminConfigurableModalities.GroupChat);
        }

        /// <summary>
        /// Determines whether optional group chat feature is available given a <see cref="IModuleConfigurationDependencyPolicy"/> and the modalities available.
        /// </summary>
        /// <param name="moduleConfigurationDependencyPolicy">The module configuration dependency policy.</param>
        /// <param name="generalConfiguration">The general configuration.</param>
        /// <returns>
        ///   <c>true</c> if optional group chat is available; otherwise <c>false</c>.
        /// </returns>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="moduleConfigurationDependencyPolicy"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="generalConfiguration"/> is null.</exception>
        public bool IsOptionalGroupChatAvailable(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, IReadOnlyGeneralConfiguration generalConfiguration)
        {
            AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, nameof(moduleConfigurationDependencyPolicy));
            AssertionHelper.NotNull(generalConfiguration, nameof(generalConfiguration));

            // The condition is identical to IsOptionalInstantMessagingAvailable.
            return IsOptionalGroupChatApplicable(moduleConfigurationDependencyPolicy) && generalConfiguration.AdminConfigurableModalities.HasFlag(AdminConfigurableModalities.InstantMessaging | AdminConfigurableModalities.GroupChat);
        }

        /// <summary>
        /// Determines whether instant messaging is effectively available given a <see cref="IReadOnlyGeneralConfiguration"/>.
        /// </summary>
        /// <param name="generalConfiguration">The general configuration.</param>
        /// <returns>
        ///   <c>true</c> if instant messaging is available; otherwise <c>false</c>.
        /// </returns>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="generalConfiguration"/> is null.</exception>
        public bool IsInstantMessagingAvailable(IReadOnlyGeneralConfiguration generalConfiguration)
        {
            AssertionHelper.NotNull(generalConfiguration, nameof(generalConfiguration));

            // Only the InstantMessaging and GroupChat bits are compared. The result is false only
            // when InstantMessaging is set without GroupChat. IM only gives false, GC only gives
            // true, both give true, and neither gives true.
            return (generalConfiguration.AdminConfigurableModalities & (AdminConfigurableModalities.InstantMessaging | AdminConfigurableModalities.GroupChat)) != AdminConfigurableModalities.InstantMessaging;
        }

        /// <summary>
        /// Determines whether group chat is effectively available given a <see cref="IReadOnlyGeneralConfiguration"/>.
        /// </summary>
        /// <param name="generalConfiguration">The general configuration.</param>
        /// <returns>
        ///   <c>true</c> if group chat is available; otherwise <c>false</c>.
        /// </returns>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="generalConfiguration"/> is <c>null</c>.</exception>
        public bool IsGroupChatAvailable(IReadOnlyGeneralConfiguration generalConfiguration)
        {
            AssertionHelper.NotNull(generalConfiguration, nameof(generalConfiguration));

            // The result is false only when GroupChat is set without InstantMessaging. GC only
            // gives false, IM only gives true, both give true, and neither gives true.
            return (generalConfiguration.AdminConfigurableModalities & (AdminConfigurableModalities.InstantMessaging | AdminConfigurableModalities.GroupChat)) != AdminConfigurableModalities.GroupChat;
        }

        /// <summary>
        /// Gets the user configurable modalities depending on the effective modalities available.
        /// </summary>
        /// <param name="generalConfiguration">The general configuration.</param>
        /// <returns>
        /// The items describing the effective modalities available.
        /// </returns>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="generalConfiguration"/> is <c>null</c>.</exception>
        public UserConfigurableModalities GetEffectiveOptionalModalitites(IReadOnlyGeneralConfiguration generalConfiguration)
        {
            AssertionHelper.NotNull(generalConfiguration, nameof(generalConfiguration));

            // The stored OptionalModalities are ignored unless both InstantMessaging and GroupChat
            // are set. Otherwise None is returned.
            return generalConfiguration.AdminConfigurableModalities.HasFlag(AdminConfigurableModalities.InstantMessaging | AdminConfigurableModalities.GroupChat)
                ? generalConfiguration.OptionalModalities
                : UserConfigurableModalities.None;
        }

        /// <summary>
        /// Determines whether instant messaging is effectively enabled given a <see cref="IReadOnlyGeneralConfiguration"/>.
        /// </summary>
        /// <param name="generalConfiguration">The general configuration.</param>
        /// <returns>
        ///   <c>true</c> if instant messaging is enabled; otherwise <c>false</c>.
        /// </returns>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="generalConfiguration"/> is null.</exception>
        public bool IsInstantMessagingEffectivelyEnabled(IReadOnlyGeneralConfiguration generalConfiguration)
        {
            AssertionHelper.NotNull(generalConfiguration, nameof(generalConfiguration));

            // Only the InstantMessaging bit matters here. Other admin modalities do not affect the
            // result.
            return generalConfiguration.AdminConfigurableModalities.HasFlag(AdminConfigurableModalities.InstantMessaging);
        }

        /// <summary>
        /// Determines whether group chat is effectively enabled given a <see cref="IReadOnlyGeneralConfiguration"/>.
        /// </summary>
        /// <param name="generalConfiguration">The general configuration.</param>
        /// <returns>
        ///   <c>true</c> if group chat is enabled; otherwise <c>false</c>.
        /// </returns>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="generalConfiguration"/> is null.</exception>
        public bool IsGroupChatEffectivelyEnabled(IReadOnlyGeneralConfiguration generalConfiguration)
        {
            AssertionHelper.NotNull(generalConfiguration, nameof(generalConfiguration));

            // Only the GroupChat bit matters. This is the gate used for group aliases
            // availability.
            return generalConfiguration.AdminConfigurableModalities.HasFlag(AdminConfigurableModalities.GroupChat);
        }

        /// <summary>
        /// Determines whether optional instant messaging is effectively enabled given a <see cref="IModuleConfigurationDependencyPolicy"/>
        /// and a <see cref="IReadOnlyGeneralConfiguration"/>.
        /// </summary>
        /// <param name="moduleConfigurationDependencyPolicy">The module configuration dependency policy.</param>
        /// <param name="generalConfiguration">The general configuration.</param>
        /// <returns>
        ///   <c>true</c> if optional instant messaging is effectively enabled; otherwise <c>false</c>.
        /// </returns>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="generalConfiguration"/> is null.</exception>
        public bool IsOptionalInstantMessagingEffectivelyEnabled(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, IReadOnlyGeneralConfiguration generalConfiguration)
        {
            AssertionHelper.NotNull(generalConfiguration, nameof(generalConfiguration));

            // The module policy is not checked here, but the called method asserts it.
            // Availability requires modality selection support plus both InstantMessaging and
            // GroupChat bits.
            return IsOptionalGroupChatAvailable(moduleConfigurationDependencyPolicy, generalConfiguration) && generalConfiguration.OptionalModalities.HasFlag(UserConfigurableModalities.InstantMessaging);
        }

        /// <summary>
        /// Determines whether optional group chat is effectively enabled given a <see cref="IModuleConfigurationDependencyPolicy"/>
        /// and a <see cref="IReadOnlyGeneralConfiguration"/>.
        /// </summary>
        /// <param name="moduleConfigurationDependencyPolicy">The module configuration dependency policy.</param>
        /// <param name="generalConfiguration">The general configuration.</param>
        /// <returns>
        ///   <c>true</c> if optional group chat is effectively enabled; otherwise <c>false</c>.
        /// </returns>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="generalConfiguration"/> is null.</exception>
        public bool IsOptionalGroupChatEffectivelyEnabled(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, IReadOnlyGeneralConfiguration generalConfiguration)
        {
            AssertionHelper.NotNull(generalConfiguration, nameof(generalConfiguration));

            // Enabled means optional group chat is available and the user modality GroupChat bit
            // is set.
            return IsOptionalGroupChatAvailable(moduleConfigurationDependencyPolicy, generalConfiguration) && generalConfiguration.OptionalModalities.HasFlag(UserConfigurableModalities.GroupChat);
        }

        /// <summary>
        /// Determines whether audio calling configuration is applicable to the provided <see cref="IModuleConfigurationDependencyPolicy"/>.
        /// </summary>
        /// <param name="moduleConfigurationDependencyPolicy">The module configuration dependency policy.</param>
        /// <returns>
        ///   <c>true</c> if audio calling configuration is applicable; otherwise <c>false</c>.
        /// </returns>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="moduleConfigurationDependencyPolicy"/> is <c>null</c>.</exception>
        public bool IsAudioCallingApplicable(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy)
        {
            AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, nameof(moduleConfigurationDependencyPolicy));

            return moduleConfigurationDependencyPolicy.IsAudioCallingSupported;
        }

        /// <summary>
        /// Determines whether audio calling configuration is available given a <see cref="IModuleConfigurationDependencyPolicy"/> and the modalities available.
        /// </summary>
        /// <param name="moduleConfigurationDependencyPolicy">The module configuration dependency policy.</param>
        /// <param name="generalConfiguration">The general configuration.</param>
        /// <returns>
        ///   <c>true</c> if audio calling is available; otherwise <c>false</c>.
        /// </returns>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="moduleConfigurationDependencyPolicy"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="generalConfiguration"/> is <c>null</c>.</exception>
        public bool IsAudioCallingAvailable(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, IReadOnlyGeneralConfiguration generalConfiguration)
        {
            AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, nameof(moduleConfigurationDependencyPolicy));
            AssertionHelper.NotNull(generalConfiguration, nameof(generalConfiguration));

            // Audio depends on the InstantMessaging bit only. GroupChat plays no part.
            return IsAudioCallingApplicable(moduleConfigurationDependencyPolicy) && IsInstantMessagingEffectivelyEnabled(generalConfiguration);
        }

        /// <summary>
        /// Determines whether audio calling is effectively enabled given a <see cref="IModuleConfigurationDependencyPolicy"/> and a <see cref="IReadOnlyGeneralConfiguration"/>.
        /// </summary>
        /// <param name="moduleConfigurationDependencyPolicy">The module configuration dependency policy.</param>
        /// <param name="generalConfiguration">The general configuration.</param>
        /// <returns>
        ///   <c>true</c> if audio calling is effectively enabled; otherwise <c>false</c>.
        /// </returns>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="moduleConfigurationDependencyPolicy"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="generalConfiguration"/> is <c>null</c>.</exception>
        public bool IsAudioCallingEffectivelyEnabled(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, IReadOnlyGeneralConfiguration generalConfiguration)
        {
            AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, nameof(moduleConfigurationDependencyPolicy));
            AssertionHelper.NotNull(generalConfiguration, nameof(generalConfiguration));

            // Module audio support, the InstantMessaging bit and the Audio bit must all be set.
            return IsAudioCallingAvailable(moduleConfigurationDependencyPolicy, generalConfiguration) && generalConfiguration.AdminConfigurableModalities.HasFlag(AdminConfigurableModalities.Audio);
        }

        /// <summary>
        /// Determines whether set user photo is applicable to the provided <see cref="IModuleConfigurationDependencyPolicy" />.
        /// </summary>
        /// <param name="moduleConfigurationDependencyPolicy">The module configuration dependency policy.</param>
        /// <returns>
        ///   <c>true</c> if set user photo is applicable; otherwise <c>false</c>.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">moduleConfigurationDependencyPolicy</exception>
        public bool IsSetUserPhotoApplicable(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy)
        {
            AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, nameof(moduleConfigurationDependencyPolicy));

            // The user application type must be expected and photo setting must be supported.
            // Either missing gives false.
            return moduleConfigurationDependencyPolicy.ExpectedApplicationTypes.Contains(ApplicationType.User)
                   && moduleConfigurationDependencyPolicy.IsSettingUserPhotoSupported;
        }

        /// <summary>
        /// Determines whether set user photo is available.
        /// </summary>
        /// <param name="moduleConfigurationDependencyPolicy">The module configuration dependency policy.</param>
        /// <returns>
        ///   <c>true</c> if set user photo is available; otherwise <c>false</c>.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">moduleConfigurationDependencyPolicy</exception>
        public bool IsSetUserPhotoAvailable(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy)
        {
            AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, nameof(moduleConfigurationDependencyPolicy));

            // Availability equals applicability. No configuration value is consulted.
            return IsSetUserPhotoApplicable(moduleConfigurationDependencyPolicy);
        }

        /// <summary>
        /// Determines whether set user photo is effectively enabled.
        /// </summary>
        /// <param name="moduleConfigurationDependencyPolicy">The module configuration dependency policy.</param>
        /// <param name="generalConfiguration">The general configuration.</param>
        /// <returns>
        ///   <c>true</c> if set user photo is effectively enabled; otherwise <c>false</c>.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">moduleConfigurationDependencyPolicy, generalConfiguration</exception>
        public bool IsSetUserPhotoEffectivelyEnabled(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, IReadOnlyGeneralConfiguration generalConfiguration)
        {
            AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, nameof(moduleConfigurationDependencyPolicy));
            AssertionHelper.NotNull(generalConfiguration, nameof(generalConfiguration));

            // The IsSetUserPhotoEnabled setting counts only when the module allows setting photos.
            return IsSetUserPhotoAvailable(moduleConfigurationDependencyPolicy) && generalConfiguration.IsSetUserPhotoEnabled;
        }

        /// <summary>
        /// Determines whether the private file tansfer configuration is applicable to the provided <see cref="IModuleConfigurationDependencyPolicy"/>.
        /// </summary>
        /// <param name="moduleConfigurationDependencyPolicy">The module configuration dependency policy.</param>
        /// <returns>
        ///   <c>true</c> if the private file transfer configuration is applicable; otherwise <c>false</c>.
        /// </returns>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="moduleConfigurationDependencyPolicy" /> is <c>null</c>.</exception>
        public bool IsPrivateFileTransferApplicable(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy)
        {
            AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, nameof(moduleConfigurationDependencyPolicy));

            // This shares the file uploading support flag, so both features are applicable or
            // neither is.
            return moduleConfigurationDependencyPolicy.IsFileUploadingSupported;
        }

        /// <summary>
        /// Determines whether private file transfer configuration is available given a <see cref="IModuleConfigurationDependencyPolicy" />
        /// and the modalities available.
        /// </summary>
        /// <param name="moduleConfigurationDependencyPolicy">The module configuration dependency policy.</param>
        /// <param name="generalConfiguration">The general configuration.</param>
        /// <returns>
        ///   <c>true</c> if private file transfer is available; otherwise <c>false</c>.
        /// </returns>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="moduleConfigurationDependencyPolicy"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="generalConfiguration"/> is <c>null</c>.</exception>
        public bool IsPrivateFileTransferAvailable(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, IReadOnlyGeneralConfiguration generalConfiguration)
        {
            AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, nameof(moduleConfigurationDependencyPolicy));
            AssertionHelper.NotNull(generalConfiguration, nameof(generalConfiguration));

            // Private file transfer needs the InstantMessaging bit on top of upload support.
            return IsPrivateFileTransferApplicable(moduleConfigurationDependencyPolicy) && generalConfiguration.AdminConfigurableModalities.HasFlag(AdminConfigurableModalities.InstantMessaging);
        }

        /// <summary>
        /// Determines whether private file transfer configuration is effectively enabled given a <see cref="IModuleConfigurationDependencyPolicy"/>
        /// and a <see cref="IReadOnlyGeneralConfiguration"/>.
        /// </summary>
        /// <param name="moduleConfigurationDependencyPolicy">The module configuration dependency policy.</param>
        /// <param name="generalConfiguration">The general configuration.</param>
        /// <returns>
        ///   <c>true</c> if private file transfer is effectively enabled; otherwise <c>false</c>.
        /// </returns>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="moduleConfigurationDependencyPolicy" /> is <c>null</c>.</exception>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="generalConfiguration"/> is <c>null</c>.</exception>
        public bool IsPrivateFileTransferEffectivelyEnabled(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, IReadOnlyGeneralConfiguration generalConfiguration)
        {
            AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, nameof(moduleConfigurationDependencyPolicy));
            AssertionHelper.NotNull(generalConfiguration, nameof(generalConfiguration));

            // Enabled requires the PrivateFileTransfer bit in addition to availability.
            return IsPrivateFileTransferAvailable(moduleConfigurationDependencyPolicy, generalConfiguration) && generalConfiguration.AdminConfigurableModalities.HasFlag(AdminConfigurableModalities.PrivateFileTransfer);
        }
        #endregion
    }
}

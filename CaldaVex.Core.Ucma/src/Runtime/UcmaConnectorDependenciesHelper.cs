/*
 * Stateless configuration rules for a connector. Predicates work out which features are active
 * from the application type, the supported modalities and the feature switches. Assertions throw
 * NotSupportedException or ArgumentException when a combination cannot work.
 * AreExchangeServicesRequired builds on the history-saving and photo predicates, and
 * AssertExchangeConfigurationValid builds on it in turn, so changing one rule changes every rule
 * that calls it.
 */
using System;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Infrastructure.Exchange;

namespace CaldaVex.Core.Ucma.Runtime
{
    internal static class UcmaConnectorDependenciesHelper
    {
        public static bool AreExchangeServicesRequired(ApplicationType applicationType, SupportedModalities supportedModalities, bool isPrivateConversationHistorySavingEnabled, bool isSetUserPhotoEnabled)
        {
            var isInstantMessagingSupported = supportedModalities.HasFlag(SupportedModalities.InstantMessaging);

            // && binds tighter than ||, so the result is true for a User application with instant
            // messaging, or whenever history saving or photo setting is enabled. For example, a
            // User application with instant messaging needs Exchange services even with both
            // switches off.
            return applicationType == ApplicationType.User && isInstantMessagingSupported
                || IsPrivateConversationHistorySavingEnabled(applicationType, supportedModalities, isPrivateConversationHistorySavingEnabled)
                || IsSettingExchangeUserPhotoEnabled(applicationType, isSetUserPhotoEnabled);
        }

        public static bool IsSettingExchangeUserPhotoEnabled(ApplicationType applicationType, bool isSetUserPhotoEnabled)
        {
            // Photo setting counts only for User applications; the switch alone is not enough.
            return isSetUserPhotoEnabled && applicationType == ApplicationType.User;
        }

        public static bool IsPrivateConversationHistorySavingEnabled(ApplicationType applicationType, SupportedModalities supportedModalities, bool isPrivateConversationHistorySavingEnabled)
        {
            // Any application type other than Agent qualifies, so an Agent application never saves
            // history even when the switch is on.
            return supportedModalities.HasFlag(SupportedModalities.InstantMessaging)
                && isPrivateConversationHistorySavingEnabled
                && applicationType != ApplicationType.Agent;
        }

        public static bool IsDeclineIncomingCallsWhileAwayEnabled(ApplicationType applicationType, SupportedModalities supportedModalities, bool declineIncomingConversationsWhileAway)
        {
            return supportedModalities.HasFlag(SupportedModalities.InstantMessaging)
                && declineIncomingConversationsWhileAway
                && applicationType == ApplicationType.User;
        }

        public static bool IsPrivateConversationHistoryLoadingEnabled(ApplicationType applicationType, SupportedModalities supportedModalities, bool isPrivateConversationHistorySavingEnabled, bool isPrivateConversationHistoryLoadingEnabled)
        {
            // Loading depends on saving being enabled, so turning on only the loading switch has
            // no effect.
            return IsPrivateConversationHistorySavingEnabled(applicationType, supportedModalities, isPrivateConversationHistorySavingEnabled) && isPrivateConversationHistoryLoadingEnabled;
        }

        public static void AssertApplicationTypeValid(ApplicationType applicationType, AuthenticationMode authenticationMode)
        {
            // Only the Remote plus Agent combination is rejected; every other pairing passes.
            if (authenticationMode == AuthenticationMode.Remote && applicationType == ApplicationType.Agent)
            {
                throw new NotSupportedException("Cannot create application endpoints on an untrusted platform.");
            }
        }

        public static void AssertSupportedModalitiesValid(SupportedModalities connectorSupportedModalities, SupportedModalities platformSupportedModalities)
        {
            // This is a subset check: masking with the platform's flags must leave the connector's
            // flags unchanged. For example, a connector with InstantMessaging|PrivateFileTransfer
            // on a platform with only InstantMessaging masks to InstantMessaging, which differs,
            // so it throws.
            if ((connectorSupportedModalities & platformSupportedModalities) != connectorSupportedModalities)
            {
                throw new NotSupportedException(string.Format("Cannot create a connector with modalities '{0}' as the platform has been initialized with modalities '{1}'.", connectorSupportedModalities, platformSupportedModalities));
            }
        }

        public static void AssertFileTransferConfigurationValid(SupportedModalities supportedModalities, IFileTransferRepository fileTransferRepository)
        {
            // A repository is required only when both file transfer and instant messaging are
            // enabled; either flag alone allows a null repository.
            if (supportedModalities.HasFlag(SupportedModalities.PrivateFileTransfer) && supportedModalities.HasFlag(SupportedModalities.InstantMessaging) && fileTransferRepository == null)
            {
                throw new NotSupportedException("Cannot create a connector for an application that supports Instant Messaging without a file transfer repository.");
            }
        }

        public static void AssertExchangeConfigurationValid(IExchangeServicesUrlProvider exchangeServicesUrlProvider, ApplicationType applicationType, SupportedModalities supportedModalities, bool isPrivateConversationHistorySavingEnabled, bool isSetUserPhotoEnabled)
        {
            // When no feature needs Exchange, a null URL provider is accepted.
            if (!AreExchangeServicesRequired(applicationType, supportedModalities, isPrivateConversationHistorySavingEnabled, isSetUserPhotoEnabled))
            {
                return;
            }

            if (exchangeServicesUrlProvider == null)
            {
                throw new NotSupportedException("Cannot create a connector for a user that requires Exchange services without an Exchange services URL provider");
            }
        }

        public static void AssertInRange<T>(T value, T min, T max, Func<T, T, T, string> errorMessageFactory)
            where T : IComparable<T>
        {
            AssertionHelper.NotNull(value, "value");
            AssertionHelper.NotNull(min, "min");
            AssertionHelper.NotNull(max, "max");
            AssertionHelper.NotNull(errorMessageFactory, "errorMessageFactory");

            // Both bounds are inclusive. With min 1 and max 10, a value of 10 passes and 11
            // throws, with a message built from the value, min and max.
            if (value.CompareTo(min) < 0 || value.CompareTo(max) > 0)
            {
                throw new ArgumentException(errorMessageFactory(value, min, max));
            }
        }
    }
}

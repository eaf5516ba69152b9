/*
 * Turns one of three initialization settings types into a wrapped UCMA collaboration platform.
 * CreatePlatform first checks the loaded UCMA assembly's file version unless that check is
 * disabled. It then builds the platform from server, auto-provisioning or untrusted-client
 * settings and passes it through ConfigurePlatform, which tunes instant messaging and adds or
 * removes platform extensions according to the supported modalities. A FileNotFoundException
 * raised inside CreatePlatform's try block is rethrown as UcmaBindingException.
 * GetVersionIdentifier delegates to PlatformVersionHelper, which writes assembly names, versions
 * and file paths into one bracketed string.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;
using Microsoft.Rtc.Collaboration;
using Microsoft.Rtc.Collaboration.PersistentChat;
using Microsoft.Rtc.Signaling;
using CaldaVex.Core.Infrastructure.Ucma50.Collaboration.Audio;
using CaldaVex.Core.Infrastructure.Ucma50.Collaboration.FileTransfer;
using CaldaVex.Core.Infrastructure.Ucma50.Utilities;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration
{
    /// <summary>
    /// Holds no instance state, only constants, so each call works solely from its arguments and
    /// the loaded assemblies.
    /// </summary>
    public sealed class CollaborationPlatformFactory : ICollaborationPlatformFactory<IUnwrappableLocalEndpoint<LocalEndpoint, IUnwrappableGroupChatEndpoint<PersistentChatEndpoint>>, IUnwrappableGroupChatEndpoint<PersistentChatEndpoint>>
    {
        /// <summary>
        /// Compared ordinally with a string built from the four numeric file-version parts of the
        /// assembly that holds CollaborationPlatform; any difference, even in the last part, stops
        /// platform creation.
        /// </summary>
        private const string ExpectedCollaborationAssemblyVersion = "6.0.9319.548";
        private const string Video = "video";
        private const string Message = "message";

        /// <summary>
        /// Settings types are tried in the order server, auto-provisioning, untrusted client, and
        /// the first cast that succeeds decides the branch. Each branch disables the default
        /// audio/video provider, runs ConfigurePlatform and hands the platform plus the caller's
        /// ExecutionContext to a server or client wrapper.
        /// </summary>
        public IWrappedCollaborationPlatform<IUnwrappableLocalEndpoint<LocalEndpoint, IUnwrappableGroupChatEndpoint<PersistentChatEndpoint>>, IUnwrappableGroupChatEndpoint<PersistentChatEndpoint>> CreatePlatform(AbstractPlatformInitializationSettings platformInitializationSettings)
        {
            AssertionHelper.NotNull(platformInitializationSettings, "platformInitializationSettings");

            try
            {
                // The version check runs before any platform object is built, so a mismatch fails
                // with UcmaBindingException and no platform is created.
                if (!platformInitializationSettings.IsUcmaAssemblyVersionValidationDisabled)
                {
                    AssertCollaborationAssemblyVersionValid();
                }

                ServerPlatformInitializationSettings serverPlatformInitializationSettings = platformInitializationSettings as ServerPlatformInitializationSettings;
                if (serverPlatformInitializationSettings != null)
                {
                    // DefaultAudioVideoProviderEnabled is turned off; ConfigurePlatform then
                    // registers the custom audio factories only when MultipartyAudio is set.
                    ServerPlatformSettings serverPlatformSettings = new ServerPlatformSettings(
                        serverPlatformInitializationSettings.ApplicationName,
                        serverPlatformInitializationSettings.LocalHost,
                        serverPlatformInitializationSettings.ListenPort,
                        serverPlatformInitializationSettings.Gruu,
                        (X509Certificate)serverPlatformInitializationSettings.Certificate.X509Certificate)
                        { DefaultAudioVideoProviderEnabled = false };

                    CollaborationPlatform collaborationPlatform = ExceptionWrappingHelper.ExecuteAndWrapExceptions(() => new CollaborationPlatform(serverPlatformSettings));
                    // The IM flag is negated: settings without InstantMessaging pass true, which
                    // makes ConfigurePlatform strip the message extensions.
                    ConfigurePlatform(
                        collaborationPlatform,
                        !serverPlatformInitializationSettings.SupportedModalities.HasFlag(SupportedModalities.InstantMessaging),
                        serverPlatformInitializationSettings.ComposingTimeoutInterval,
                        serverPlatformInitializationSettings.SupportedModalities.HasFlag(SupportedModalities.MultipartyAudio));
                    return new WrappedServerCollaborationPlatform(collaborationPlatform, platformInitializationSettings.ExecutionContext);
                }

                // Auto-provisioned applications supply only a name and an application id, with no
                // host, port, GRUU or certificate.
                ServerPlatformAutoProvisioningInitializationSettings serverAutoProvisioningSettings = platformInitializationSettings as ServerPlatformAutoProvisioningInitializationSettings;
                if (serverAutoProvisioningSettings != null)
                {
                    CollaborationPlatform collaborationPlatform = new CollaborationPlatform(new ProvisionedApplicationPlatformSettings(serverAutoProvisioningSettings.ApplicationName, serverAutoProvisioningSettings.ApplicationId) { DefaultAudioVideoProviderEnabled = false });
                    ConfigurePlatform(
                        collaborationPlatform,
                        !serverAutoProvisioningSettings.SupportedModalities.HasFlag(SupportedModalities.InstantMessaging),
                        serverAutoProvisioningSettings.ComposingTimeoutInterval,
                        serverAutoProvisioningSettings.SupportedModalities.HasFlag(SupportedModalities.MultipartyAudio));
                    return new WrappedServerCollaborationPlatform(collaborationPlatform, platformInitializationSettings.ExecutionContext);
                }

                UntrustedClientPlatformInitializationSettings untrustedClientSettings = platformInitializationSettings as UntrustedClientPlatformInitializationSettings;
                if (untrustedClientSettings != null)
                {
                    // DisableSecureConnection selects SIP over TCP; otherwise TLS is used.
                    CollaborationPlatform collaborationPlatform = new CollaborationPlatform(new ClientPlatformSettings(untrustedClientSettings.ApplicationName, untrustedClientSettings.DisableSecureConnection ? SipTransportType.Tcp : SipTransportType.Tls) { DefaultAudioVideoProviderEnabled = false })
                    {
                        // Converted flag by flag; settings with neither Kerberos nor Ntlm yield an
                        // empty protocol set.
                        AllowedAuthenticationProtocol = ConvertToSipAuthenticationProtocols(untrustedClientSettings.AllowedAuthenticationProtocols)
                    };
                    ConfigurePlatform(
                        collaborationPlatform,
                        !untrustedClientSettings.SupportedModalities.HasFlag(SupportedModalities.InstantMessaging),
                        untrustedClientSettings.ComposingTimeoutInterval,
                        untrustedClientSettings.SupportedModalities.HasFlag(SupportedModalities.MultipartyAudio));
                    return new WrappedClientCollaborationPlatform(collaborationPlatform, platformInitializationSettings.ExecutionContext);
                }

                // Reached when none of the three casts matched; the message embeds the settings
                // object's ToString text.
                throw new ArgumentException($"Cannot initialize collaboration platform with unknown initialization settings type '{platformInitializationSettings}'.");
            }
            catch (FileNotFoundException fileNotFoundException)
            {
                // Only FileNotFoundException is translated, and the original becomes the inner
                // exception. Other exceptions propagate unchanged, including UcmaBindingException
                // from the version check and the ArgumentException above.
                throw new UcmaBindingException("Failed to initialize the UCMA collaboration platform due to a missing dependency. The VC++ runtime may not be installed.", fileNotFoundException);
            }
        }

        public string GetVersionIdentifier(SupportedModalities supportedModalities)
        {
            return PlatformVersionHelper.GetPlatformVersionIdentifier(supportedModalities);
        }

        public AuthenticationMode GetAuthenticationMode(AbstractPlatformInitializationSettings platformInitializationSettings)
        {
            AssertionHelper.NotNull(platformInitializationSettings, "platformInitializationSettings");

            // Only untrusted client settings authenticate remotely; both server modes fall
            // through to Local.
            if (platformInitializationSettings as UntrustedClientPlatformInitializationSettings != null)
            {
                return AuthenticationMode.Remote;
            }

            return AuthenticationMode.Local;
        }

        /// <summary>
        /// The two flags come from the same modality value: unregisterImExtensions is true when
        /// InstantMessaging is absent, and registerVoiceExtensions is true when MultipartyAudio is
        /// present. Steps run in this order: IM settings, video removal, audio choice, file
        /// transfer registration, then optional message removal.
        /// </summary>
        private static void ConfigurePlatform(CollaborationPlatform collaborationPlatform, bool unregisterImExtensions, TimeSpan composingTimeOutInterval, bool registerVoiceExtensions)
        {
            AssertionHelper.NotNull(collaborationPlatform, "collaborationPlatform");
            // The four format flags are combined with bitwise OR and replace the current
            // SupportedFormats value rather than adding to it.
            collaborationPlatform.InstantMessagingSettings.SupportedFormats = InstantMessagingFormat.RelayClientRequestIds|InstantMessagingFormat.RelayProgress|InstantMessagingFormat.RelayProvisionalDeliveryStatus|InstantMessagingFormat.PublishDisplayNotificationState;
            collaborationPlatform.InstantMessagingSettings.ToastFormatSupport = CapabilitySupport.Supported;
            // Convert.ToInt32 rounds the seconds to the nearest whole number, with ties going to
            // even: 4.6 s gives 5, 2.5 s gives 2 and 3.5 s gives 4. A span outside Int32 range
            // throws OverflowException.
            collaborationPlatform.InstantMessagingSettings.ComposingTimeoutValue = Convert.ToInt32(composingTimeOutInterval.TotalSeconds);
            // The video media provider and call factories are removed in every configuration,
            // whatever modalities are requested.
            collaborationPlatform.UnregisterPlatformExtension("MediaProviderFactory", Video);
            collaborationPlatform.UnregisterPlatformExtension("CallFactory", Video);

            // MultipartyAudio registers the custom audio factories; without it the video conference factories
            // are removed as well.
            if (registerVoiceExtensions)
            {
                collaborationPlatform.RegisterPlatformExtension(new AudioMediaProviderFactory());
                collaborationPlatform.RegisterPlatformExtension(new AudioCallFactory());
            }
            else
            {
                collaborationPlatform.UnregisterPlatformExtension("McuNotificationProcessorFactory", Video);
                collaborationPlatform.UnregisterPlatformExtension("McuSessionFactory", Video);
            }

            // File transfer factories are registered in every configuration, before the message
            // check, so they stay present even when the message extensions are removed below.
            collaborationPlatform.RegisterPlatformExtension(new FileTransferCallFactory());
            collaborationPlatform.RegisterPlatformExtension(new FileTransferMediaProviderFactory());

            // When InstantMessaging is supported, the message extensions stay registered and configuration
            // stops here.
            if (!unregisterImExtensions)
            {
                return;
            }

            // All four message factories are removed together; the video MCU factories were
            // removed above only when MultipartyAudio was absent.
            collaborationPlatform.UnregisterPlatformExtension("MediaProviderFactory", Message);
            collaborationPlatform.UnregisterPlatformExtension("CallFactory", Message);
            collaborationPlatform.UnregisterPlatformExtension("McuNotificationProcessorFactory", Message);
            collaborationPlatform.UnregisterPlatformExtension("McuSessionFactory", Message);
        }

        /// <summary>
        /// Only Kerberos and Ntlm are mapped, and any other flag in the input is ignored. For
        /// example, Kerberos|Ntlm gives Kerberos|Ntlm, Ntlm alone gives Ntlm, and neither gives 0.
        /// </summary>
        private static SipAuthenticationProtocols ConvertToSipAuthenticationProtocols(AuthenticationProtocols ucmaSipAuthenticationProtocols)
        {
            SipAuthenticationProtocols sipAuthenticationProtocols = 0;

            if (ucmaSipAuthenticationProtocols.HasFlag(AuthenticationProtocols.Kerberos))
            {
                sipAuthenticationProtocols |= SipAuthenticationProtocols.Kerberos;
            }

            if (ucmaSipAuthenticationProtocols.HasFlag(AuthenticationProtocols.Ntlm))
            {
                sipAuthenticationProtocols |= SipAuthenticationProtocols.Ntlm;
            }

            return sipAuthenticationProtocols;
        }

        /// <summary>
        /// Reads the file version of the on-disk file the assembly was loaded from, not its
        /// assembly version, so the check follows whichever file was actually bound.
        /// </summary>
        private static void AssertCollaborationAssemblyVersionValid()
        {
            Assembly assembly = typeof(CollaborationPlatform).Assembly;
            FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(assembly.Location);
            string actualVersion = string.Join(".", fileVersionInfo.FileMajorPart, fileVersionInfo.FileMinorPart, fileVersionInfo.FileBuildPart, fileVersionInfo.FilePrivatePart);

            if (!string.Equals(actualVersion, ExpectedCollaborationAssemblyVersion, StringComparison.Ordinal))
            {
                // The cache hint is added only for an assembly loaded from the Global Assembly
                // Cache; otherwise null is concatenated, which adds nothing to the message.
                string globalAssemblyCacheInfo = assembly.GlobalAssemblyCache ? " This is likely because an alternative version exists in the Global Assembly Cache." : null;
                throw new UcmaBindingException($"Failed to initialize the collaboration platform as the verification of the bound UCMA version failed. Expected '{ExpectedCollaborationAssemblyVersion}' but was '{actualVersion}' loaded from '{fileVersionInfo.FileName}'." + globalAssemblyCacheInfo, null);
            }
        }
    }

    internal static class PlatformVersionHelper
    {
        /// <summary>
        /// Produces text shaped like 'Name' Version 'v' [UCMA 5.0 library 'n' version 'f' at
        /// 'path'], with the PCSDK entry added before the closing bracket only when GroupChat is
        /// set.
        /// </summary>
        public static string GetPlatformVersionIdentifier(SupportedModalities supportedModalities)
        {
            StringBuilder stringBuilder = new StringBuilder();
            AssemblyName thisAssemblyName = Assembly.GetAssembly(typeof(PlatformVersionHelper)).GetName();
            // Uses this assembly's assembly version, while the UCMA and PCSDK entries below use
            // file version data.
            stringBuilder.AppendFormat("'{0}' Version '{1}' [", thisAssemblyName.Name, thisAssemblyName.Version);

            Assembly assembly = Assembly.GetAssembly(typeof(CollaborationPlatform));
            string assemblyName = assembly.GetName().Name;
            FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(assembly.Location);
            // FileVersion is the raw version string here, unlike the four-part string rebuilt in
            // AssertCollaborationAssemblyVersionValid.
            stringBuilder.AppendFormat("UCMA 5.0 library '{0}' version '{1}' at '{2}'", assemblyName, fileVersionInfo.FileVersion, fileVersionInfo.FileName);

            if (supportedModalities.HasFlag(SupportedModalities.GroupChat))
            {
                Assembly persistentChatEndpointAssembly = Assembly.GetAssembly(typeof(PersistentChatEndpoint));
                string persistentChatEndpointAssemblyName = persistentChatEndpointAssembly.GetName().Name;
                FileVersionInfo persistentChatEndpointAssemblyFileVersionInfo = FileVersionInfo.GetVersionInfo(persistentChatEndpointAssembly.Location);

                // The separator depends on the InstantMessaging flag, not on the UCMA entry, which is
                // always written; with GroupChat alone the PCSDK text directly follows the UCMA
                // text.
                if (supportedModalities.HasFlag(SupportedModalities.InstantMessaging))
                {
                    stringBuilder.Append(", ");
                }

                // FileVersion and ProductVersion are both written, separated by ' / '.
                stringBuilder.AppendFormat("PCSDK library '{0}' version '{1}' / '{2}' at '{3}'", persistentChatEndpointAssemblyName, persistentChatEndpointAssemblyFileVersionInfo.FileVersion, persistentChatEndpointAssemblyFileVersionInfo.ProductVersion, persistentChatEndpointAssemblyFileVersionInfo.FileName);
            }

            stringBuilder.Append(']');

            return stringBuilder.ToString();
        }
    }
}

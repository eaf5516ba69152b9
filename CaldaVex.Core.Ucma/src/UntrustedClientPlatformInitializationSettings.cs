/*
 * Platform settings for client-style start-up, adding the allowed authentication protocols and
 * whether the secure connection is switched off. Neither value is checked: any flag combination of
 * protocols, including none, is stored as given. ToString reports the modality and protocol flags
 * one bit at a time for logging.
 */
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Identity;

namespace CaldaVex.Core.Ucma
{
    public sealed class UntrustedClientPlatformInitializationSettings : AbstractPlatformInitializationSettings
    {
        public UntrustedClientPlatformInitializationSettings(SupportedModalities supportedModalities,
                                                             IExecutionContext executionContext,
                                                             bool disableSecureConnection,
                                                             AuthenticationProtocols allowedAuthenticationProtocols,
                                                             IdentityInitializationSettings identityInitializationSettings)
            : base(supportedModalities, executionContext, identityInitializationSettings)
        {
            // No assertions here; the base constructor has already validated the shared arguments.
            this.AllowedAuthenticationProtocols = allowedAuthenticationProtocols;
            this.DisableSecureConnection = disableSecureConnection;
        }

        public AuthenticationProtocols AllowedAuthenticationProtocols { get; private set; }

        public bool DisableSecureConnection { get; private set; }

        public override string ToString()
        {
            // The NTLM and Kerberos entries each isolate one bit of the protocol flags, so a value
            // with both set reports true for both.
            object[] output =
            {
                base.ApplicationName,
                (SupportedModalities.InstantMessaging & SupportedModalities).HasFlag(SupportedModalities.InstantMessaging),
                (SupportedModalities.GroupChat & SupportedModalities).HasFlag(SupportedModalities.GroupChat),
                (SupportedModalities.PrivateAudio & SupportedModalities).HasFlag(SupportedModalities.PrivateAudio),
                (SupportedModalities.PrivateFileTransfer & SupportedModalities).HasFlag(SupportedModalities.PrivateFileTransfer),
                this.DisableSecureConnection,
                (AuthenticationProtocols.Ntlm & this.AllowedAuthenticationProtocols).HasFlag(AuthenticationProtocols.Ntlm),
                (AuthenticationProtocols.Kerberos & this.AllowedAuthenticationProtocols).HasFlag(AuthenticationProtocols.Kerberos),
                this.IsUcmaAssemblyVersionValidationDisabled,
                this.ConversationHistoryMode,
                this.IsSetUserPhotoEnabled
            };

            // Placeholders {0} to {10} follow the array order above; the two must be changed
            // together.
            return string.Format("[UntrustedClientPlatformSettings: Application Name='{0}', IM Enabled='{1}', GC Enabled='{2}', Audio Enabled='{3}', Private File Transfer Enabled='{4}', Secure Connection Disabled='{5}', NTLM='{6}', Kerberos='{7}', UCMA Version Assembly Validation Disabled='{8}', Conversation History Mode='{9}', Set User Photo Enabled='{10}']",
                                 output);
        }
    }
}

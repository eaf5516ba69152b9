/*
 * Platform settings for auto-provisioned server start-up; the only thing they add to the shared
 * base settings is a required application ID.
 */
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Identity;

namespace CaldaVex.Core.Ucma
{
    public sealed class ServerPlatformAutoProvisioningInitializationSettings : AbstractPlatformInitializationSettings
    {
        public ServerPlatformAutoProvisioningInitializationSettings(string applicationId,
                                                                    SupportedModalities supportedModalities,
                                                                    IExecutionContext executionContext,
                                                                    IdentityInitializationSettings identityInitializationSettings)
            : base(supportedModalities, executionContext, identityInitializationSettings)
        {
            // Only null is rejected; an empty application ID is accepted.
            AssertionHelper.NotNull(applicationId, "applicationId");

            this.ApplicationId = applicationId;
        }

        public string ApplicationId { get; private set; }

        public override string ToString()
        {
            // Each modality entry is true only when that flag's bit is set in the configured
            // value: the AND isolates the bit, and HasFlag then tests it.
            object[] output =
            {
                base.ApplicationName,
                (SupportedModalities.InstantMessaging & SupportedModalities).HasFlag(SupportedModalities.InstantMessaging),
                (SupportedModalities.GroupChat & SupportedModalities).HasFlag(SupportedModalities.GroupChat),
                (SupportedModalities.PrivateAudio & SupportedModalities).HasFlag(SupportedModalities.PrivateAudio),
                (SupportedModalities.PrivateFileTransfer & SupportedModalities).HasFlag(SupportedModalities.PrivateFileTransfer),
                this.ApplicationId,
                this.IsUcmaAssemblyVersionValidationDisabled,
                this.ConversationHistoryMode,
                this.IsSetUserPhotoEnabled
            };

            // Placeholders {0} to {8} index the array above by position, so adding or reordering
            // an entry means changing the format string to match.
            return string.Format("[Server Platform Settings: Application Name='{0}', IM Enabled='{1}', GC Enabled='{2}', Audio Enabled='{3}', Private File Transfer Enabled='{4}', Application ID='{5}', UCMA Version Assembly Validation Disabled='{6}', Conversation History Mode='{7}', Set User Photo Enabled='{8}']",
                                 output);
        }
    }
}

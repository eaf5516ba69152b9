/*
 * Platform settings for server start-up with a certificate: the base settings plus the
 * certificate, the GRUU, the local host and the listen port, all fixed at construction. The
 * certificate and the local host are required. A null GRUU is stored as an empty string, so Gruu
 * is never null. The listen port is stored as given, without any range check. ToString builds a
 * one-line summary for logging.
 */
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Configuration;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Identity;

namespace CaldaVex.Core.Ucma
{
    public sealed class ServerPlatformInitializationSettings : AbstractPlatformInitializationSettings
    {
        public ServerPlatformInitializationSettings(SupportedModalities supportedModalities,
                                                    IExecutionContext executionContext,
                                                    ICertificate certificate,
                                                    string gruu,
                                                    string localHost,
                                                    int listenPort,
                                                    IdentityInitializationSettings identityInitializationSettings)
            : base(supportedModalities, executionContext, identityInitializationSettings)
        {
            // Both checks run after the base constructor has already validated the shared
            // arguments.
            AssertionHelper.NotNull(certificate, "certificate");
            AssertionHelper.NotNull(localHost, "localHost");

            this.Certificate = certificate;
            // Replacing null with an empty string spares readers of Gruu, including ToString, a
            // null check.
            this.Gruu = gruu ?? string.Empty;
            // Zero and negative ports are stored unchanged, since nothing here checks them.
            this.ListenPort = listenPort;
            this.LocalHost = localHost;
        }

        public ICertificate Certificate { get; private set; }

        public string Gruu { get; private set; }

        public int ListenPort { get; private set; }

        public string LocalHost { get; private set; }

        public override string ToString()
        {
            // Entries line up by position with placeholders {0} to {11}; the certificate is
            // printed through its own ToString.
            object[] output =
            {
                base.ApplicationName,
                (SupportedModalities.InstantMessaging & SupportedModalities).HasFlag(SupportedModalities.InstantMessaging),
                (SupportedModalities.GroupChat & SupportedModalities).HasFlag(SupportedModalities.GroupChat),
                (SupportedModalities.PrivateAudio & SupportedModalities).HasFlag(SupportedModalities.PrivateAudio),
                (SupportedModalities.PrivateFileTransfer & SupportedModalities).HasFlag(SupportedModalities.PrivateFileTransfer),
                this.Gruu,
                this.LocalHost,
                this.ListenPort,
                this.Certificate,
                this.IsUcmaAssemblyVersionValidationDisabled,
                this.ConversationHistoryMode,
                this.IsSetUserPhotoEnabled
            };

            // The format string and the array above must stay the same length and order, or
            // string.Format throws or labels values wrongly.
            return string.Format("[ServerPlatformSettings: Application Name='{0}', IM Enabled='{1}', GC Enabled='{2}', Audio Enabled='{3}', Private File Transfer Enabled='{4}', GRUU='{5}', LocalHost='{6}', ListenPort='{7}', Certificate='{8}', UCMA Version Assembly Validation Disabled='{9}', Conversation History Mode='{10}', Set User Photo Enabled='{11}']",
                                 output);
        }
    }
}

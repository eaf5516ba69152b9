/*
 * Writes one complete version 19.4 staging configuration file from a ConfigurationBundle.
 * WriteConfiguration works in three phases, each in its own try block: it loads a template through
 * the environment, fills in every setting through one private helper per bundle section, and
 * finally saves the populated writer to the staging file. Every setting passes through
 * WriteConfigurationSetting, which stores the value as a string and writes a verbose log line,
 * masking values whose key is listed in SensitiveKeys. Certificates are reduced to their
 * thumbprint string by GetCertificateThumbprint. Any failure surfaces to callers as a
 * DataWriteException carrying a WriteConfigurationFailureReason.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Host.Data.Configuration.Web;
using CaldaVex.Core.ManagementTool.Model;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V194.Model;
using ConfigurationBundle = CaldaVex.Core.ManagementTool.Persistence.Configuration.V194.Model.ConfigurationBundle;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V194
{
    /// <summary>
    /// Implementation of <see cref="IConfigurationWriter{T,TModule}"/> that is capable of writing
    /// version 19.4 configuration to the staging file.
    /// </summary>
    internal sealed class StagingConfigurationWriter : IConfigurationWriter<ConfigurationBundle, Module>
    {
        /// <summary>
        /// Written into the file through SetVersion and repeated in every log message, so the
        /// version stored in the file and the version shown in the logs match.
        /// </summary>
        private const string VersionNumber = "19.4";
        /// <summary>
        /// Relative name of the output file passed to environment.OpenFileForWriting; the template
        /// under the Templates folder has the same file name.
        /// </summary>
        private const string StagingFileName = "staging.config";

        /// <summary>
        /// Keys whose values are replaced by asterisks in the verbose log; the staging file itself
        /// still receives the real value. Matching uses the default string comparer, which is exact
        /// and case-sensitive, so a key written under different casing or spelling would be logged
        /// in clear.
        /// </summary>
        private static readonly HashSet<string> SensitiveKeys = new HashSet<string>
        {
            "foundationapi.authentication.encryptionkey",
            "global.license.token",
            "global.service.iceservers",
            "connector.groupaliases.connectionstring",
            "mobile.pooling.connectionstring"
        };

        /// <summary>
        /// Supplies the IStagingConfigFileWriter that is built from the template stream in the
        /// first phase of WriteConfiguration.
        /// </summary>
        private readonly IConfigFileWriterFactory configFileWriterFactory;
        /// <summary>
        /// Used only for the web service base path, which is why WriteWebClientFeatureConfiguration
        /// is an instance method while the other section writers are static.
        /// </summary>
        private readonly IBasePathNormalizer basePathNormalizer;
        /// <summary>
        /// Both dependencies go through AssertionHelper.NotNull before they are stored.
        /// </summary>
        public StagingConfigurationWriter(IConfigFileWriterFactory configFileWriterFactory, IBasePathNormalizer basePathNormalizer)
        {
            AssertionHelper.NotNull(configFileWriterFactory, "configFileWriterFactory");
            AssertionHelper.NotNull(basePathNormalizer, "basePathNormalizer");
            this.configFileWriterFactory = configFileWriterFactory;
            this.basePathNormalizer = basePathNormalizer;
        }

        /// <summary>
        /// The three phases run in a fixed order: build the writer from the template, populate it,
        /// then save it. The staging file is opened only in the last phase, so if loading or
        /// populating fails, the file is never opened for writing. In every phase a
        /// DataWriteException is rethrown unchanged and any other exception is wrapped with reason
        /// Unknown.
        /// </summary>
        public void WriteConfiguration(ConfigurationBundle configuration, IEnumerable<Module> enabledModules, IConfigurationEnvironment environment)
        {
            // Relative path that is resolved by the environment when the file is opened; it is
            // also passed to Path.GetFullPath for log and error text.
            string templateFileRelativePath = Path.Combine("Templates", "staging.config");
            // Declared outside the try so the later phases can use it; the compiler accepts it as
            // assigned because every catch branch ends in a throw.
            IStagingConfigFileWriter stagingConfigFileWriter;
            try
            {
                // Path.GetFullPath resolves against the process's current directory, and here it
                // only produces text for the log.
                Logger.Verbose("Loading version '{0}' staging configuration template file at '{1}'.", VersionNumber,
                    Path.GetFullPath(templateFileRelativePath));
                // The template stream is disposed as soon as the factory returns, so
                // GetStagingConfigFileWriter must read everything it needs from the stream before
                // returning.
                using (Stream templateFileStream = environment.OpenFileForReading(templateFileRelativePath))
                {
                    // The returned writer holds the template contents in memory; all later setting
                    // calls change that in-memory copy, and nothing reaches disk until SaveTo.
                    stagingConfigFileWriter = configFileWriterFactory.GetStagingConfigFileWriter(templateFileStream);
                }
            }
            catch (DataWriteException<WriteConfigurationFailureReason>)
            {
                // Rethrowing with a bare throw keeps the original stack trace and failure reason
                // instead of turning them into Unknown.
                throw;
            }
            catch (Exception ex)
            {
                // Other failures here, such as a missing template, become a DataWriteException
                // with reason Unknown that names the full template path and keeps the original
                // exception as the inner exception.
                throw new DataWriteException<WriteConfigurationFailureReason>(
                    "Failed to save staging file as the template could not be opened from '" + Path.GetFullPath(templateFileRelativePath) +
                    "'. See the inner exception for details.",
                    ex, WriteConfigurationFailureReason.Unknown);
            }

            // We update the version in case the staging file is opened and read again before MT either applies it or fails.
            try
            {
                // Sets the version before any section is written.
                Logger.Verbose("Writing version '{0}' to staging configuration.", VersionNumber);
                stagingConfigFileWriter.SetVersion(VersionNumber);

                // The sections are written one after another; the first one that throws stops the
                // rest. For example, a certificate that is not found by thumbprint in the mobile
                // section means the web client, add-ins, call routing and group aliases sections
                // are never written, and the file is not saved.
                WriteGeneralConfiguration(stagingConfigFileWriter, configuration.General);
                WriteUcmaAdaptorConfiguration(stagingConfigFileWriter, configuration.UcmaAdaptor);
                WriteFoundationApiFeatureConfiguration(stagingConfigFileWriter, configuration.FoundationApiFeature);
                WriteMobileChatFeatureConfiguration(stagingConfigFileWriter, configuration.MobileChatFeature);
                WriteWebClientFeatureConfiguration(stagingConfigFileWriter, configuration.WebClientFeature);
                WriteAddinsFeatureConfiguration(stagingConfigFileWriter, configuration.AddIns);
                WriteCallRoutingConfiguration(stagingConfigFileWriter, configuration.CallRouting);
                WriteGroupAliasesConfiguration(stagingConfigFileWriter, configuration.GroupAliases);
            }
            catch (DataWriteException<WriteConfigurationFailureReason>)
            {
                // Passes through unchanged any DataWriteException raised by the writer or the
                // helpers.
                throw;
            }
            catch (Exception ex)
            {
                // Catches, among others, the ArgumentException from GetCertificateThumbprint, so
                // callers see that error as a DataWriteException with reason Unknown and the
                // certificate message as the inner exception.
                throw new DataWriteException<WriteConfigurationFailureReason>(
                    "Encountered an error writing configuration to the staging file. See the inner exception for details.",
                    ex, WriteConfigurationFailureReason.Unknown);
            }

            try
            {
                // This is the first point at which the staging file is touched; the using block
                // disposes the stream right after SaveTo returns.
                using (Stream dataStream = environment.OpenFileForWriting(StagingFileName))
                {
                    stagingConfigFileWriter.SaveTo(dataStream);
                }
                // Logged only after the stream has been disposed, so the message appears only when
                // both the save and the close succeeded.
                Logger.Info("Saved file version '{0}' staging configuration file to '{1}'.", VersionNumber, Path.GetFullPath(StagingFileName));
            }
            catch (DataWriteException<WriteConfigurationFailureReason>)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Failures while opening or saving, such as an access error, are wrapped with the
                // full staging file path in the message.
                throw new DataWriteException<WriteConfigurationFailureReason>(
                    "Failed to save staging file as the file could not be written to '" +
                    Path.GetFullPath(StagingFileName) +
                    "'. See the inner exception for details.",
                    ex, WriteConfigurationFailureReason.Unknown);
            }
        }

        /// <summary>
        /// Single path for writing a setting, used by every section writer. It stores the value as
        /// text and then logs the original value, or a mask for sensitive keys. Enumerables and
        /// dictionaries are serialized to a string before they reach this method, so in those cases
        /// T is string and the log shows the serialized form.
        /// </summary>
        private static void WriteConfigurationSetting<T>(IStagingConfigFileWriter stagingConfigFileWriter, string key, T value)
        {
            // A null value is stored as an empty string; for value-type T, such as int or bool,
            // the null test is always false and ToString is used. For example, true is stored as
            // "True" and a port of 8080 as "8080".
            stagingConfigFileWriter.SetSettingValue(key, value == null ? string.Empty : value.ToString());
            // The cast to object gives both branches of the conditional a common type; for a key
            // such as "global.license.token", the log gets "******" in place of the token.
            object loggedValue = SensitiveKeys.Contains(key) ? (object)"******" : value;
            Logger.Verbose("Staging configuration key '{0}' has been written as value '{1}'.", key, loggedValue);
        }

        /// <summary>
        /// Turns certificate search criteria into the thumbprint string that the staging file
        /// stores. Null criteria are allowed and produce null, which WriteConfigurationSetting then
        /// writes as an empty string. Criteria with any other find type cannot be stored and make
        /// the whole write fail, with certificateDescription naming the certificate in the message.
        /// </summary>
        private static string GetCertificateThumbprint(CertificateSearchCriteria certificateSearchCriteria, string certificateDescription)
        {
            // For example, criteria using FindBySubjectName for the "APNS" certificate throw here,
            // and WriteConfiguration wraps the error.
            if (certificateSearchCriteria != null && certificateSearchCriteria.FindType != X509FindType.FindByThumbprint)
            {
                throw new ArgumentException(string.Format(
                    "Cannot save '{0}' certificate as the find type must be by thumbprint but is instead '{1}'.",
                    certificateDescription, certificateSearchCriteria.FindType));
            }
            // At this point the criteria are either null or by thumbprint, so FindValue is taken
            // to be the thumbprint.
            return certificateSearchCriteria?.FindValue;
        }

        /// <summary>
        /// Writes the Foundation API settings; the encryption key at the end is masked in the log
        /// because its key is in SensitiveKeys.
        /// </summary>
        private static void WriteFoundationApiFeatureConfiguration(IStagingConfigFileWriter stagingConfigFileWriter, FoundationApiFeatureConfiguration foundationApiFeatureConfiguration)
        {
            WriteConfigurationSetting(stagingConfigFileWriter, "foundationapi.superuser", foundationApiFeatureConfiguration.SuperUser);
            WriteConfigurationSetting(stagingConfigFileWriter, "foundationapi.service.authenticationmode", foundationApiFeatureConfiguration.AuthenticationMethod);
            WriteConfigurationSetting(stagingConfigFileWriter, "foundationapi.service.port", foundationApiFeatureConfiguration.Port);
            WriteConfigurationSetting(stagingConfigFileWriter, "foundationapi.service.searchchannels.timeoutseconds", foundationApiFeatureConfiguration.SearchChannelsTimeoutSeconds);
            // The thumbprint check runs before the write, so a non-thumbprint HTTPS certificate
            // throws and the later keys in this section are not written.
            WriteConfigurationSetting(stagingConfigFileWriter, "foundationapi.service.certificate.thumbprint", GetCertificateThumbprint(foundationApiFeatureConfiguration.HttpsCertificate, "Foundation API HTTPS"));
            WriteConfigurationSetting(stagingConfigFileWriter, "foundationapi.service.security.disabled", foundationApiFeatureConfiguration.SecurityDisabled);
            WriteConfigurationSetting(stagingConfigFileWriter, "foundationapi.authentication.encryptionkey", foundationApiFeatureConfiguration.EncryptionKey);
        }

        /// <summary>
        /// Writes the UCMA adaptor settings, all stored under "connector.ucma" keys; none of these
        /// keys are masked in the log.
        /// </summary>
        private static void WriteUcmaAdaptorConfiguration(IStagingConfigFileWriter stagingConfigFileWriter, UcmaAdaptorConfiguration ucmaAdaptorConfiguration)
        {
            WriteConfigurationSetting(stagingConfigFileWriter, "connector.ucma.autoprovisioning.enabled", ucmaAdaptorConfiguration.IsAutoProvisioningEnabled);
            WriteConfigurationSetting(stagingConfigFileWriter, "connector.ucma.autoprovisioning.applicationid", ucmaAdaptorConfiguration.AutoProvisioningApplicationId);
            WriteConfigurationSetting(stagingConfigFileWriter, "connector.ucma.serverversion", ucmaAdaptorConfiguration.ServerVersion);
            WriteConfigurationSetting(stagingConfigFileWriter, "connector.ucma.servername", ucmaAdaptorConfiguration.ServerName);
            WriteConfigurationSetting(stagingConfigFileWriter, "connector.ucma.serverport", ucmaAdaptorConfiguration.ServerPort);
            WriteConfigurationSetting(stagingConfigFileWriter, "connector.ucma.listenport", ucmaAdaptorConfiguration.ListenPort);
            // The "UCMA Adapter Certificate" description only appears in the exception message
            // when the find type is not by thumbprint.
            WriteConfigurationSetting(stagingConfigFileWriter, "connector.ucma.certificatethumbprint", GetCertificateThumbprint(ucmaAdaptorConfiguration.Certificate, "UCMA Adapter Certificate"));
            WriteConfigurationSetting(stagingConfigFileWriter, "connector.ucma.groupchat.autoprovision", ucmaAdaptorConfiguration.IsGroupChatAutoProvisioningEnabled);
            WriteConfigurationSetting(stagingConfigFileWriter, "connector.ucma.groupchat.lookupserveraddress", ucmaAdaptorConfiguration.LookupServerAddress);
            WriteConfigurationSetting(stagingConfigFileWriter, "connector.ucma.activedirectory.autodiscover", ucmaAdaptorConfiguration.IsActiveDirectoryAutodiscoveryEnabled);
            WriteConfigurationSetting(stagingConfigFileWriter, "connector.ucma.activedirectory.forestname", ucmaAdaptorConfiguration.ActiveDirectoryForestName);
            WriteConfigurationSetting(stagingConfigFileWriter, "connector.ucma.activedirectory.servername", ucmaAdaptorConfiguration.ActiveDirectoryServerName);
            WriteConfigurationSetting(stagingConfigFileWriter, "connector.ucma.activedirectory.usedefaultport", ucmaAdaptorConfiguration.UseDefaultActiveDirectoryServerPort);
            WriteConfigurationSetting(stagingConfigFileWriter, "connector.ucma.activedirectory.port", ucmaAdaptorConfiguration.ActiveDirectoryServerPort);
            WriteConfigurationSetting(stagingConfigFileWriter, "connector.ucma.activedirectory.timeoutseconds", ucmaAdaptorConfiguration.ActiveDirectoryTimeout);
            WriteConfigurationSetting(stagingConfigFileWriter, "connector.ucma.activedirectory.usedefaultnamingcontext", ucmaAdaptorConfiguration.UseDefaultActiveDirectoryNamingContext);
            WriteConfigurationSetting(stagingConfigFileWriter, "connector.ucma.activedirectory.namingcontext", ucmaAdaptorConfiguration.ActiveDirectoryNamingContext);
            WriteConfigurationSetting(stagingConfigFileWriter, "connector.ucma.activedirectory.searchfilter", ucmaAdaptorConfiguration.ActiveDirectorySearchFilter);
            WriteConfigurationSetting(stagingConfigFileWriter, "connector.ucma.activedirectory.defaultdomain", ucmaAdaptorConfiguration.ActiveDirectoryDefaultDomain);
            WriteConfigurationSetting(stagingConfigFileWriter, "connector.ucma.activedirectory.groupmembership.enabled", ucmaAdaptorConfiguration.IsActiveDirectoryRestrictByGroupMembershipEnabled);
            WriteConfigurationSetting(stagingConfigFileWriter, "connector.ucma.activedirectory.groupmembership.name", ucmaAdaptorConfiguration.ActiveDirectoryRestrictedGroupDistinguishedName);
            WriteConfigurationSetting(stagingConfigFileWriter, "connector.ucma.localpreferencesrepository", ucmaAdaptorConfiguration.LocalPreferencesRepositoryDirectory);
            WriteConfigurationSetting(stagingConfigFileWriter, "connector.ucma.privatefiletransfercache", ucmaAdaptorConfiguration.PrivateFileTransferCacheDirectory);
            WriteConfigurationSetting(stagingConfigFileWriter, "connector.ucma.custompreferencesrepository", ucmaAdaptorConfiguration.CustomPreferencesRepositoryDirectory);
            WriteConfigurationSetting(stagingConfigFileWriter, "connector.ucma.localserverhostname", ucmaAdaptorConfiguration.LocalServerHostname);
            WriteConfigurationSetting(stagingConfigFileWriter, "connector.ucma.platform.useuntrustedconnection", ucmaAdaptorConfiguration.UseUntrustedConnection);
            WriteConfigurationSetting(stagingConfigFileWriter, "connector.ucma.platform.security.disabled", ucmaAdaptorConfiguration.IsUntrustedConnectionTransportSecurityDisabled);
            WriteConfigurationSetting(stagingConfigFileWriter, "connector.ucma.platform.sipauthenticationprotocol", ucmaAdaptorConfiguration.UntrustedConnectionAuthenticationProtocol);
            WriteConfigurationSetting(stagingConfigFileWriter, "connector.ucma.conversationhistory.savingenabled", ucmaAdaptorConfiguration.IsConversationHistorySavingEnabled);
            WriteConfigurationSetting(stagingConfigFileWriter, "connector.ucma.conversationhistory.loadingenabled", ucmaAdaptorConfiguration.IsConversationHistoryLoadingEnabled);
            WriteConfigurationSetting(stagingConfigFileWriter, "connector.ucma.exchange.autodiscovery.enabled", ucmaAdaptorConfiguration.IsAutodiscoverExchangeWebServicesEnabled);
            WriteConfigurationSetting(stagingConfigFileWriter, "connector.ucma.exchange.autodiscovery.usedefaulturls", ucmaAdaptorConfiguration.UseDefaultExchangeAutodiscoverUrls);
            // The URL list is flattened into one string by
            // StagingConfigurationValueParserSerializer before it is written.
            WriteConfigurationSetting(stagingConfigFileWriter, "connector.ucma.exchange.autodiscovery.urls", StagingConfigurationValueParserSerializer.SerializeEnumerable(ucmaAdaptorConfiguration.ExchangeAutodiscoverUrls));
            WriteConfigurationSetting(stagingConfigFileWriter, "connector.ucma.exchange.ewsurl", ucmaAdaptorConfiguration.ExchangeWebServicesUrl);
            WriteConfigurationSetting(stagingConfigFileWriter, "connector.ucma.session.idletimeout", ucmaAdaptorConfiguration.IdleSessionTimeout);
            WriteConfigurationSetting(stagingConfigFileWriter, "connector.ucma.session.awaytimeout", ucmaAdaptorConfiguration.AwaySessionTimeout);
            WriteConfigurationSetting(stagingConfigFileWriter, "connector.ucma.session.declineincomingconversationswhileaway", ucmaAdaptorConfiguration.DeclineIncomingConversationsWhileAway);
            WriteConfigurationSetting(stagingConfigFileWriter, "connector.ucma.groupchat.usemultiplepools", ucmaAdaptorConfiguration.UseMultipleGroupChatPools);
            // Pool addresses are serialized the same way as the other enumerable values in this
            // class.
            WriteConfigurationSetting(stagingConfigFileWriter, "connector.ucma.groupchat.pooladdresses", StagingConfigurationValueParserSerializer.SerializeEnumerable(ucmaAdaptorConfiguration.PoolAddresses));
        }

        /// <summary>
        /// Writes the general settings, then hands the advanced configuration straight to the file
        /// writer.
        /// </summary>
        private static void WriteGeneralConfiguration(IStagingConfigFileWriter stagingConfigFileWriter, GeneralConfiguration generalConfiguration)
        {
            WriteConfigurationSetting(stagingConfigFileWriter, "logging.filelocation", generalConfiguration.LogFileLocation);
            WriteConfigurationSetting(stagingConfigFileWriter, "logging.level", generalConfiguration.LoggingLevel);
            WriteConfigurationSetting(stagingConfigFileWriter, "global.service.serviceinfo.port", generalConfiguration.InfoServicePort);
            // Both modality lists are serialized to strings first; the supported-modalities key is
            // filled from AdminConfigurableModalities.
            WriteConfigurationSetting(stagingConfigFileWriter, "global.optionalmodalities", StagingConfigurationValueParserSerializer.SerializeEnumerable(generalConfiguration.OptionalModalities));
            WriteConfigurationSetting(stagingConfigFileWriter, "global.supportedmodalities", StagingConfigurationValueParserSerializer.SerializeEnumerable(generalConfiguration.AdminConfigurableModalities));
            WriteConfigurationSetting(stagingConfigFileWriter, "global.message.composingstateenabled", generalConfiguration.IsComposingStateEnabled);
            WriteConfigurationSetting(stagingConfigFileWriter, "global.filetransfer.download.maxconcurrent", generalConfiguration.MaximumConcurrentDownloads);
            WriteConfigurationSetting(stagingConfigFileWriter, "global.filetransfer.upload.maxconcurrent", generalConfiguration.MaximumConcurrentUploads);
            WriteConfigurationSetting(stagingConfigFileWriter, "global.message.maxlength", generalConfiguration.MaximumMessageLength);
            WriteConfigurationSetting(stagingConfigFileWriter, "global.story.maxlength", generalConfiguration.MaximumStoryLength);
            WriteConfigurationSetting(stagingConfigFileWriter, "global.filetransfer.upload.maxsize.kb", generalConfiguration.MaximumUploadFileSizeInKb);
            // The license token is stored in full but masked in the log.
            WriteConfigurationSetting(stagingConfigFileWriter, "global.license.token", generalConfiguration.LicenseToken);
            WriteConfigurationSetting(stagingConfigFileWriter, "global.httpproxy.enabled", generalConfiguration.IsHttpProxyEnabled);
            WriteConfigurationSetting(stagingConfigFileWriter, "global.httpproxy.usesystemdefault", generalConfiguration.UseSystemDefaultProxy);
            WriteConfigurationSetting(stagingConfigFileWriter, "global.httpproxy.proxyaddress", generalConfiguration.ProxyAddress);
            // The bypass list is serialized like the other enumerables before it is written.
            WriteConfigurationSetting(stagingConfigFileWriter, "global.httpproxy.bypasslist", StagingConfigurationValueParserSerializer.SerializeEnumerable(generalConfiguration.ProxyBypassList));
            WriteConfigurationSetting(stagingConfigFileWriter, "global.setuserphoto.enabled", generalConfiguration.IsSetUserPhotoEnabled);
            // This call does not go through WriteConfigurationSetting, so the null-to-empty
            // conversion and the verbose per-key log do not apply to advanced settings.
            stagingConfigFileWriter.WriteAdvancedConfiguration(generalConfiguration.AdvancedConfiguration);
        }

        /// <summary>
        /// Writes the add-ins switch and the URL rewrite rules.
        /// </summary>
        private static void WriteAddinsFeatureConfiguration(IStagingConfigFileWriter stagingConfigFileWriter, AddInsConfiguration addInsFeatureConfiguration)
        {
            WriteConfigurationSetting(stagingConfigFileWriter, "global.service.addins.enabled", addInsFeatureConfiguration.AreAddinsEnabled);
            // The rewrite rules are a dictionary, so they go through SerializeDictionary rather
            // than SerializeEnumerable.
            WriteConfigurationSetting(stagingConfigFileWriter, "global.service.addins.urlrewriterules", StagingConfigurationValueParserSerializer.SerializeDictionary(addInsFeatureConfiguration.AddinRewriteRules));
        }

        /// <summary>
        /// Writes the ICE server list as a single setting.
        /// </summary>
        private static void WriteCallRoutingConfiguration(IStagingConfigFileWriter stagingConfigFileWriter, CallRoutingConfiguration callRoutingConfiguration)
        {
            // Each server becomes an address, user name and password triple before serialization;
            // because "global.service.iceservers" is in SensitiveKeys, the whole serialized list,
            // passwords included, is masked in the log.
            WriteConfigurationSetting(stagingConfigFileWriter, "global.service.iceservers", StagingConfigurationValueParserSerializer.SerializeTupleCollection(callRoutingConfiguration.IceServers, server => new[] { server.ServerAddress, server.UserName, server.Password }));
        }

        /// <summary>
        /// Writes the group alias switch and its database connection string.
        /// </summary>
        private static void WriteGroupAliasesConfiguration(IStagingConfigFileWriter stagingConfigFileWriter, GroupAliasesConfiguration groupAliasesConfiguration)
        {
            WriteConfigurationSetting(stagingConfigFileWriter, "connector.groupaliases.enabled", groupAliasesConfiguration.AreGroupAliasesEnabled);
            // The connection string is masked in the log through SensitiveKeys.
            WriteConfigurationSetting(stagingConfigFileWriter, "connector.groupaliases.connectionstring", groupAliasesConfiguration.DatabaseConnectionString);
        }

        /// <summary>
        /// Writes the mobile chat settings, including five certificate thumbprints; each thumbprint
        /// check can abort the write with its own description in the message.
        /// </summary>
        private static void WriteMobileChatFeatureConfiguration(IStagingConfigFileWriter stagingConfigFileWriter, MobileChatFeatureConfiguration mobileChatFeatureConfiguration)
        {
            // The signing certificate is checked first, so a wrong find type here stops the
            // section before any other mobile key is written.
            WriteConfigurationSetting(stagingConfigFileWriter, "mobile.authentication.certificatethumbprint", GetCertificateThumbprint(mobileChatFeatureConfiguration.AuthenticationTokenSigningCertificate, "Mobile Authentication Security"));
            WriteConfigurationSetting(stagingConfigFileWriter, "mobile.hostname", mobileChatFeatureConfiguration.Hostname);
            WriteConfigurationSetting(stagingConfigFileWriter, "mobile.proxy.externalfiledownloadservicebaseurl", mobileChatFeatureConfiguration.ExternalFileDownloadServiceProxyBaseUrl);
            WriteConfigurationSetting(stagingConfigFileWriter, "mobile.proxy.sessionservicebaseurl", mobileChatFeatureConfiguration.SessionServiceProxyBaseUrl);
            WriteConfigurationSetting(stagingConfigFileWriter, "mobile.socketserver.port", mobileChatFeatureConfiguration.SocketServerPort);
            WriteConfigurationSetting(stagingConfigFileWriter, "mobile.identificationservice.port", mobileChatFeatureConfiguration.IdentificationServicePort);
            WriteConfigurationSetting(stagingConfigFileWriter, "mobile.sessionservice.port", mobileChatFeatureConfiguration.SessionServicePort);
            WriteConfigurationSetting(stagingConfigFileWriter, "mobile.socketserver.security.disabled", mobileChatFeatureConfiguration.SocketServerSecurityDisabled);
            WriteConfigurationSetting(stagingConfigFileWriter, "mobile.identificationservice.security.disabled", mobileChatFeatureConfiguration.IdentificationServiceSecurityDisabled);
            WriteConfigurationSetting(stagingConfigFileWriter, "mobile.sessionservice.security.disabled", mobileChatFeatureConfiguration.SessionServiceSecurityDisabled);
            WriteConfigurationSetting(stagingConfigFileWriter, "mobile.sessionservice.overrideconfiguration", mobileChatFeatureConfiguration.SessionServiceOverrideConfiguration);
            WriteConfigurationSetting(stagingConfigFileWriter, "mobile.socketserver.certificatethumbprint", GetCertificateThumbprint(mobileChatFeatureConfiguration.SocketServerCertificate, "Mobile Chat Socket Server Security"));
            WriteConfigurationSetting(stagingConfigFileWriter, "mobile.identificationservice.certificatethumbprint", GetCertificateThumbprint(mobileChatFeatureConfiguration.IdentificationServiceCertificate, "Mobile Chat Identification Service Security"));
            WriteConfigurationSetting(stagingConfigFileWriter, "mobile.sessionservice.certificatethumbprint", GetCertificateThumbprint(mobileChatFeatureConfiguration.SessionServiceCertificate, "Mobile Chat Session Service Security"));
            // Supported platforms are serialized to one string before writing.
            WriteConfigurationSetting(stagingConfigFileWriter, "mobile.platforms", StagingConfigurationValueParserSerializer.SerializeEnumerable(mobileChatFeatureConfiguration.SupportedPlatforms));
            WriteConfigurationSetting(stagingConfigFileWriter, "mobile.apns.certificatethumbprint", GetCertificateThumbprint(mobileChatFeatureConfiguration.ApnsCertificate, "APNS"));
            WriteConfigurationSetting(stagingConfigFileWriter, "mobile.apns.hostname", mobileChatFeatureConfiguration.ApnsHostname);
            WriteConfigurationSetting(stagingConfigFileWriter, "mobile.apns.port", mobileChatFeatureConfiguration.ApnsPort);
            WriteConfigurationSetting(stagingConfigFileWriter, "mobile.apns.certificaterevocationcheckdisabled", mobileChatFeatureConfiguration.IsApnsCertificateRevocationCheckDisabled);
            WriteConfigurationSetting(stagingConfigFileWriter, "mobile.apns.disabled", mobileChatFeatureConfiguration.IsApnsDisabled);
            WriteConfigurationSetting(stagingConfigFileWriter, "mobile.sessionservice.longpollingenabled", mobileChatFeatureConfiguration.IsLongpollingEnabled);
            WriteConfigurationSetting(stagingConfigFileWriter, "mobile.fcm.url", mobileChatFeatureConfiguration.AndroidPushServiceUrl);
            WriteConfigurationSetting(stagingConfigFileWriter, "mobile.policies.copypastedisabled", mobileChatFeatureConfiguration.CopyPasteDisabled);
            WriteConfigurationSetting(stagingConfigFileWriter, "mobile.policies.notificationconversationinformationdisabled", mobileChatFeatureConfiguration.NotificationConversationInformationDisabled);
            WriteConfigurationSetting(stagingConfigFileWriter, "mobile.policies.notificationmessagepreviewdisabled", mobileChatFeatureConfiguration.NotificationMessagePreviewDisabled);
            WriteConfigurationSetting(stagingConfigFileWriter, "mobile.pooling.enabled", mobileChatFeatureConfiguration.PoolingEnabled);
            // The pooling connection string is masked in the log.
            WriteConfigurationSetting(stagingConfigFileWriter, "mobile.pooling.connectionstring", mobileChatFeatureConfiguration.PoolingConnectionString);
            WriteConfigurationSetting(stagingConfigFileWriter, "mobile.sessionexpiration.enabled", mobileChatFeatureConfiguration.SessionExpirationEnabled);
            WriteConfigurationSetting(stagingConfigFileWriter, "mobile.sessionexpiration.timeoutintervalseconds", mobileChatFeatureConfiguration.SessionExpirationTimeoutInterval);
        }

        /// <summary>
        /// Instance method because the base path needs the injected basePathNormalizer.
        /// </summary>
        private void WriteWebClientFeatureConfiguration(IStagingConfigFileWriter stagingConfigFileWriter, WebClientFeatureConfiguration webClientFeatureConfiguration)
        {
            WriteConfigurationSetting(stagingConfigFileWriter, "web.longpolling.sessiontimeoutseconds", webClientFeatureConfiguration.LongPollingSessionTimeoutInSeconds);
            WriteConfigurationSetting(stagingConfigFileWriter, "web.service.security.disabled", webClientFeatureConfiguration.DisableHttps);
            WriteConfigurationSetting(stagingConfigFileWriter, "web.service.port", webClientFeatureConfiguration.Port);
            // A null HTTPS certificate is written as an empty thumbprint; it is not an error.
            WriteConfigurationSetting(stagingConfigFileWriter, "web.service.certificatethumbprint", GetCertificateThumbprint(webClientFeatureConfiguration.HttpsCertificate, "Web Client"));
            WriteConfigurationSetting(stagingConfigFileWriter, "web.session.inactivitytimeoutseconds", webClientFeatureConfiguration.SessionTimeoutInSeconds);
            // Authentication mechanisms are serialized to one string before writing.
            WriteConfigurationSetting(stagingConfigFileWriter, "web.authentication.mechanisms", StagingConfigurationValueParserSerializer.SerializeEnumerable(webClientFeatureConfiguration.AuthenticationMechanisms));
            WriteConfigurationSetting(stagingConfigFileWriter, "web.authentication.windowsprotocol", webClientFeatureConfiguration.WindowsAuthenticationProtocol);
            WriteConfigurationSetting(stagingConfigFileWriter, "web.authentication.httpheadername", webClientFeatureConfiguration.PreAuthenticatedHttpHeaderName);
            WriteConfigurationSetting(stagingConfigFileWriter, "web.authentication.certificatethumbprint", GetCertificateThumbprint(webClientFeatureConfiguration.AuthenticationTokenSigningCertificate, "Web authentication token signing certificate"));
            WriteConfigurationSetting(stagingConfigFileWriter, "web.redirecturl.authenticationfailure", webClientFeatureConfiguration.AuthenticationFailureRedirectUrl);
            WriteConfigurationSetting(stagingConfigFileWriter, "web.redirecturl.logoff", webClientFeatureConfiguration.LogOffRedirectUrl);
            WriteConfigurationSetting(stagingConfigFileWriter, "web.authentication.mechanismselectionenabled", webClientFeatureConfiguration.IsAuthenticationMechanismSelectionEnabled);
            // The base path goes through the normalizer and only its result is written and logged,
            // not the raw configured value.
            WriteConfigurationSetting(stagingConfigFileWriter, "web.service.basepath", basePathNormalizer.Normalize(webClientFeatureConfiguration.WebServiceBasePath));
        }
    }
}

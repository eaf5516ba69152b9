/*
 * Reads a version 19.3 staging configuration file from an environment and turns its flat key/value
 * settings into a ConfigurationBundle with eight sections. CanRead decides readability: the file
 * must exist, and outside Default mode its version string must equal 19.3. ReadAsync repeats that
 * check, opens the file through the reader factory, then calls the Load methods in a fixed order
 * on the same staging reader. The Load methods fetch their keys through GetSettingsValue, which
 * converts the raw text, redacts sensitive keys in logs and, only outside Default mode,
 * substitutes a default for a missing key. Failures reach callers as DataReadException carrying a
 * failure reason.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Host.Data;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V193.Model;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V193
{
    /// <summary>
    /// After construction the three fields never change, and each CanRead or ReadAsync call opens
    /// the staging file again rather than caching anything from an earlier call.
    /// </summary>
    internal sealed class ConfigurationReader : IReader<IConfigurationEnvironment, ConfigurationBundle>
    {
        /// <summary>
        /// This description is shared by every successful result, every rejection and the
        /// ReadResult, so all outcomes of this reader report the same operation.
        /// </summary>
        private const string OperationName = "Read configuration v19.3";
        private static readonly IReadOperationDescription ReadOperationDescription = new ReadOperationDescription(OperationName);
        /// <summary>
        /// A single shared status instance is returned for every successful check, whether it comes
        /// from the Default-mode shortcut or from a matching version.
        /// </summary>
        private static readonly ReadableStatus SuccessfulReadableState = new ReadableStatus(ReadOperationDescription);
        /// <summary>
        /// GetSettingsValue replaces the raw and parsed values of these keys with &lt;redacted&gt;
        /// in its verbose log. The lookup uses default string equality, which is case-sensitive, so
        /// each entry must match the key exactly as it is passed to GetSettingsValue.
        /// </summary>
        private static readonly string[] SensitiveSettingsKeys =
        {
            "foundationapi.authentication.encryptionkey",
            "global.license.token",
            "mobile.pooling.connectionstring",
            "connector.groupaliases.connectionstring"
        };
        private readonly IConfigFileReaderFactory configFileReaderFactory;
        /// <summary>
        /// Drives two behaviours. Outside Default mode, CanRead looks inside the file for the
        /// version, and GetSettingsValue falls back to defaults for missing keys. Default mode does
        /// neither.
        /// </summary>
        private readonly ConfigurationReadMode configurationReadMode;
        /// <summary>
        /// Handed unchanged to the environment for the existence check and for opening. With the
        /// shorter constructor it is the relative name staging.config; Path.GetFullPath in
        /// ReadAsync resolves it against the process's current directory, but only for the log
        /// line.
        /// </summary>
        private readonly string stagingConfigFilePath;

        #region Constructors

        /// <summary>
        /// No argument is checked here, so a null factory only fails when CanRead or ReadAsync
        /// first uses it.
        /// </summary>
        public ConfigurationReader(IConfigFileReaderFactory configFileReaderFactory, ConfigurationReadMode configurationReadMode, string stagingConfigFilePath)
        {
            this.configFileReaderFactory = configFileReaderFactory;
            this.configurationReadMode = configurationReadMode;
            this.stagingConfigFilePath = stagingConfigFilePath;
        }

        /// <summary>
        /// Uses the relative file name staging.config as the staging path.
        /// </summary>
        public ConfigurationReader(IConfigFileReaderFactory configFileReaderFactory, ConfigurationReadMode configurationReadMode)
            : this(configFileReaderFactory, configurationReadMode, "staging.config")
        { }

        #endregion

        #region IReader Implementation

        /// <summary>
        /// The whole check runs synchronously on the caller's thread, including opening and parsing
        /// the file in non-Default mode. The status is then wrapped in an already-completed task.
        /// </summary>
        public Task<ReadableStatus> IsReadableAsync(IConfigurationEnvironment environment)
        {
            return Task.FromResult(CanRead(environment));
        }

        public Task<ReadResult<ConfigurationBundle>> ReadAsync(IConfigurationEnvironment environment)
        {
            // Readability is evaluated again on every read, independent of any earlier
            // IsReadableAsync result. In non-Default mode the file is therefore opened and parsed
            // twice per read: once inside CanRead and once below.
            var readableState = CanRead(environment);

            if (!readableState.IsReadable)
            {
                // The rejected operations are joined with commas into the message. This throw
                // comes before the try block, so it stays an ArgumentException and is not
                // converted into a DataReadException.
                var reason = "The environment cannot be read by this reader due to " + $"'{string.Join(",", readableState.RejectedOperations)}'";
                throw new ArgumentException(reason);
            }

            try
            {
                // Only the log shows the full path; the environment still receives the path as
                // stored.
                Logger.Verbose("Reading version '{0}' configuration from file at '{1}'.", new object[] { "19.3", Path.GetFullPath(this.stagingConfigFilePath) });

                IStagingConfigFileReader stagingConfigFileReader;

                // The stream is disposed as soon as the factory returns. Every later
                // GetSettingValue and GetAdvancedSettings call runs after that, so the reader
                // returned by the factory must already hold the content it needs.
                using (var fileStream = environment.OpenFileForReading(this.stagingConfigFilePath))
                {
                    stagingConfigFileReader = this.configFileReaderFactory.GetStagingConfigFileReader(fileStream);
                }

                // Sections load in this order, which also sets the order of the log lines. A
                // failure stops the read, so the error reported is the first failing key in this
                // sequence. The ConfigurationBundle constructor below takes the sections in a
                // different order, with the foundation API section first.
                var generalConfigurationBundle = this.LoadGeneralConfiguration(stagingConfigFileReader);
                var foundationApiFeatureConfigurationBundle = this.LoadFoundationApiFeatureConfiguration(stagingConfigFileReader);
                var ucmaPlatformConfigurationBundle = this.LoadUcmaAdaptorConfiguration(stagingConfigFileReader);
                var mobileChatFeatureConfigurationBundle = this.LoadMobileChatFeatureConfiguration(stagingConfigFileReader);
                var webClientFeatureConfigurationBundle = this.LoadWebClientFeatureConfiguration(stagingConfigFileReader);
                var addInsConfigurationBundle = this.LoadAddInsConfiguration(stagingConfigFileReader);
                var callRoutingConfigurationBundle = this.LoadCallRoutingConfiguration(stagingConfigFileReader);
                var groupAliasesConfigurationBundle = this.LoadGroupAliasesConfiguration(stagingConfigFileReader);

                // The bundle and the shared operation description are wrapped into an
                // already-completed task.
                return Task.FromResult(new ReadResult<ConfigurationBundle>(
                        new ConfigurationBundle(
                            foundationApiFeatureConfigurationBundle,
                            generalConfigurationBundle,
                            ucmaPlatformConfigurationBundle,
                            mobileChatFeatureConfigurationBundle,
                            webClientFeatureConfigurationBundle,
                            addInsConfigurationBundle,
                            callRoutingConfigurationBundle,
                            groupAliasesConfigurationBundle
                        ),
                        ReadOperationDescription
                    )
                );
            }
            catch (DataReadException<ReadConfigurationFailureReason>)
            {
                // Rethrown unchanged so that a MissingData failure in Default mode, or a BadFormat
                // raised by a conversion, keeps its original reason, message and stack.
                throw;
            }
            catch (Exception e)
            {
                // Anything else, for example an I/O error while opening the file or an exception
                // from the factory, is wrapped and classified as BadFormat whatever its real
                // cause. The original exception is kept as the inner exception.
                throw new DataReadException<ReadConfigurationFailureReason>(
                    "Encountered an error when trying to read configuration. See the inner exception for details.",
                    e,
                    ReadConfigurationFailureReason.BadFormat
                );
            }
        }

        /// <summary>
        /// Returns a fixed description that names the version but no path or mode.
        /// </summary>
        public override string ToString()
        {
            return "[Configuration Reader: Version='19.3']";
        }

        #endregion

        #region CanRead

        /// <summary>
        /// The checks run from cheapest to costliest: existence first, then, outside Default mode,
        /// opening the file and reading its version. Default mode accepts any existing file without
        /// looking inside it. A file of another version is then only noticed later, through missing
        /// or unparsable keys.
        /// </summary>
        private ReadableStatus CanRead(IConfigurationEnvironment environment)
        {
            if (!environment.FileExists(this.stagingConfigFilePath))
            {
                // The absolute path appears only in the message; the existence check itself used
                // the stored path.
                var reason = "Determined that environment cannot be read as no staging configuration file exists at " + $"'{PathResolver.TryGetAbsolutePath(this.stagingConfigFilePath)}'.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
            }

            // In Default mode the file is not opened here at all.
            if (this.configurationReadMode == ConfigurationReadMode.Default)
                return SuccessfulReadableState;

            IStagingConfigFileReader stagingConfigFileReader;
            // Only a DataReadException from opening or parsing becomes a rejection that carries
            // the error. Other exceptions escape CanRead, and when called from ReadAsync they are
            // raised before its try block, so they are not wrapped.
            try
            {
                using (var fileStream = environment.OpenFileForReading(this.stagingConfigFilePath))
                {
                    stagingConfigFileReader = this.configFileReaderFactory.GetStagingConfigFileReader(fileStream);
                }
            }
            catch (DataReadException<ReadConfigurationFailureReason> e)
            {
                var reason = $"Determined that environment cannot be read as the configuration file at '{PathResolver.TryGetAbsolutePath(this.stagingConfigFilePath)}' cannot be opened.";
                return new ReadableStatus(new ReadOperationRejectionWithError(ReadOperationDescription, reason, e));
            }

            // The comparison is ordinal, so the version must be exactly 19.3. Values such as
            // "19.30", " 19.3" or "19.3.0" are rejected. A null or empty version is shown as
            // <empty> in the reason text.
            var version = stagingConfigFileReader.GetVersion();
            if (!string.Equals(version, "19.3", StringComparison.Ordinal))
            {
                var stagingReasonVersion = string.IsNullOrEmpty(version) ? "<empty>" : version;
                var reason = $"Determined that environment cannot be read as the staging file configuration version '{stagingReasonVersion}' does not match '19.3'.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
            }

            Logger.Verbose("Determined that environment can be read as the staging file configuration version '{0}' matches as the correct version.", new object[] { "19.3" });
            return SuccessfulReadableState;
        }
        #endregion

        /// <summary>
        /// Reads one key and converts it. T is inferred from both delegates: pairing bool.Parse
        /// with () =&gt; default(bool?) makes T bool?, so a missing key can become null, whereas
        /// pairing it with () =&gt; false keeps T as plain bool. The default delegate runs only
        /// when a fallback is actually taken.
        /// </summary>
        private T GetSettingsValue<T>(
            IStagingConfigFileReader stagingConfigFileReader,
            string settingsKey,
            Func<string, T> conversionFunc,
            Func<T> defaultFunc
        )
        {
            string rawValue;
            try
            {
                rawValue = stagingConfigFileReader.GetSettingValue(settingsKey);
            }
            catch (DataReadException<ReadConfigurationFailureReason> e)
            {
                // A fallback needs two conditions: the mode is not Default, and the reason is
                // MissingData. Example: outside Default mode a missing logging.level yields null,
                // while in Default mode the same gap aborts the whole read with the original
                // exception. Any other failure reason is rethrown in every mode.
                if (this.configurationReadMode == ConfigurationReadMode.Default || e.FailureReason != ReadConfigurationFailureReason.MissingData)
                    throw;

                var defaultValue = defaultFunc();

                // Logged at error level even though reading goes on. A null default prints as
                // <null>. Defaults are logged without redaction; for each sensitive key listed
                // above the default is null.
                Logger.Error("Failed to read configuration key '{0}' from settings as it is missing. Loading default value '{1}'.",
                    new object[] { settingsKey, defaultValue == null ? "<null>" : defaultValue.ToString() }
                );

                return defaultValue;
            }

            try
            {
                // The conversion and the verbose log share one try block, so an exception from
                // either is rethrown as BadFormat naming the key. Example: "abc" for
                // foundationapi.service.port makes int.Parse throw FormatException, and
                // "99999999999" makes it throw OverflowException; both become BadFormat.
                var value = conversionFunc(rawValue);
                var isSensitive = SensitiveSettingsKeys.Contains(settingsKey);
                // For a sensitive key both the raw text and the parsed value are redacted. The
                // string is cast to object so both branches of the second conditional share one
                // type.
                Logger.Verbose("Loaded configuration key '{0}' from settings as '{1}' and parsed as '{2}'.",
                    new object[] { settingsKey, isSensitive ? "<redacted>" : rawValue, isSensitive ? (object)"<redacted>" : value }
                );
                return value;
            }
            catch (Exception e)
            {
                throw new DataReadException<ReadConfigurationFailureReason>(
                    $"Failed to parse value '{rawValue}' for configuration key '{settingsKey}' from settings. See inner exception for details.",
                    e,
                    ReadConfigurationFailureReason.BadFormat
                );
            }
        }

        /// <summary>
        /// Reads seven foundation API settings, each of which becomes null when missing outside
        /// Default mode. bool.Parse accepts "true" or "FALSE" in any case but rejects "1".
        /// int.Parse accepts "8080" but rejects "8080.0".
        /// </summary>
        private FoundationApiFeatureConfiguration LoadFoundationApiFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // The identity converter keeps the raw text as is, so an empty value stays an empty
            // string rather than turning into null.
            var superuser = GetSettingsValue(stagingConfigFileReader, "foundationapi.superuser", v => v, () => default(string));
            // Enum.Parse with ignoreCase true accepts a member name in any casing, and it also
            // accepts a numeric string even when no member has that value. The boxed result is
            // then unboxed into the nullable enum.
            var authenticationMethod = GetSettingsValue(
                stagingConfigFileReader,
                "foundationapi.service.authenticationmode",
                v => (FoundationApiAuthenticationMethod?)Enum.Parse(typeof(FoundationApiAuthenticationMethod), v, true),
                () => default(FoundationApiAuthenticationMethod?)
            );
            var port = GetSettingsValue(stagingConfigFileReader, "foundationapi.service.port", v => int.Parse(v), () => default(int?));
            var searchChannelsTimeoutSeconds = GetSettingsValue(stagingConfigFileReader, "foundationapi.service.searchchannels.timeoutseconds", v => int.Parse(v), () => default(int?));
            // Only the criteria object is built here from the raw text, describing a thumbprint
            // lookup in the local machine's personal (My) store.
            var certificateSearchCriteria = GetSettingsValue(
                stagingConfigFileReader,
                "foundationapi.service.certificate.thumbprint",
                v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                () => (CertificateSearchCriteria) default
            );

            var securityDisabled = GetSettingsValue(stagingConfigFileReader, "foundationapi.service.security.disabled", v => bool.Parse(v), () => default(bool?));
            // This key is in SensitiveSettingsKeys, so its value is redacted in the verbose log.
            var encryptionKey = GetSettingsValue(stagingConfigFileReader, "foundationapi.authentication.encryptionkey", v => v, () => default(string));

            var foundationApiFeatureConfigurationBundle = new FoundationApiFeatureConfiguration(
                superuser,
                authenticationMethod,
                port,
                certificateSearchCriteria,
                securityDisabled,
                encryptionKey,
                searchChannelsTimeoutSeconds
            );

            return foundationApiFeatureConfigurationBundle;
        }

        /// <summary>
        /// Every general setting defaults to null when missing outside Default mode, except the
        /// user photo flag, which defaults to false. The advanced settings take a separate path.
        /// </summary>
        private GeneralConfiguration LoadGeneralConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var logFileLocation = GetSettingsValue(stagingConfigFileReader, "logging.filelocation", v => v, () => default(string));
            var logFileLevel = GetSettingsValue(stagingConfigFileReader, "logging.level", v => (LoggingLevel?)Enum.Parse(typeof(LoggingLevel), v, true), () => default(LoggingLevel?));
            var runtimeServicePort = GetSettingsValue(stagingConfigFileReader, "global.service.serviceinfo.port", v => int.Parse(v), () => default(int?));

            // ToList forces the deferred Select to run inside the conversion delegate. An unknown
            // modality name therefore throws inside GetSettingsValue's try block and is reported
            // as BadFormat for this key. Without ToList, that Enum.Parse failure would only appear
            // later, when the list is enumerated outside GetSettingsValue.
            var userConfigurablemodalities = GetSettingsValue(
                stagingConfigFileReader,
                "global.optionalmodalities",
                v => StagingConfigurationValueParserSerializer.ParseAsCollection(v).Select(p => (UserConfigurableModalitiesIdentifier)Enum.Parse(typeof(UserConfigurableModalitiesIdentifier), p, true)).ToList(),
                () => (List<UserConfigurableModalitiesIdentifier>) default
            );

            var adminConfigurableModalities = GetSettingsValue(
                stagingConfigFileReader,
                "global.supportedmodalities",
                v => StagingConfigurationValueParserSerializer.ParseAsCollection(v).Select(p => (AdminConfigurableModalitiesIdentifier)Enum.Parse(typeof(AdminConfigurableModalitiesIdentifier), p, true)).ToList(),
                () => (List<AdminConfigurableModalitiesIdentifier>)default
            );

            var messageComposingStateEnabled = GetSettingsValue(stagingConfigFileReader, "global.message.composingstateenabled", v => bool.Parse(v), () => default(bool?));
            var fileTransferConcurrentDownloadLimit = GetSettingsValue(stagingConfigFileReader, "global.filetransfer.download.maxconcurrent", v => int.Parse(v), () => default(int?));
            var fileTransferConcurrentUploadLimit = GetSettingsValue(stagingConfigFileReader, "global.filetransfer.upload.maxconcurrent", v => int.Parse(v), () => default(int?));
            var maximumMessageLength = GetSettingsValue(stagingConfigFileReader, "global.message.maxlength", v => int.Parse(v), () => default(int?));
            var maximumRichTextMessageLength = GetSettingsValue(stagingConfigFileReader, "global.story.maxlength", v => int.Parse(v), () => default(int?));
            var maximumFileSize = GetSettingsValue(stagingConfigFileReader, "global.filetransfer.upload.maxsize.kb", v => int.Parse(v), () => default(int?));
            // Redacted in the verbose log because the key is in SensitiveSettingsKeys.
            var licenseToken = GetSettingsValue(stagingConfigFileReader, "global.license.token", v => v, () => default(string));
            var proxyServerEnabled = GetSettingsValue(stagingConfigFileReader, "global.httpproxy.enabled", v => bool.Parse(v), () => default(bool?));
            var proxyServerUseSystemDefault = GetSettingsValue(stagingConfigFileReader, "global.httpproxy.usesystemdefault", v => bool.Parse(v), () => default(bool?));
            var proxyServerAddress = GetSettingsValue(stagingConfigFileReader, "global.httpproxy.proxyaddress", v => v, () => default(string));
            // ParseAsCollection is passed straight in as the converter, so the value stays
            // whatever that method returns until the ?.ToList() in the constructor call below. The
            // ?. operator lets a null default pass through as null.
            var proxyServerBypassList = GetSettingsValue(stagingConfigFileReader, "global.httpproxy.bypasslist", StagingConfigurationValueParserSerializer.ParseAsCollection, () => default(IEnumerable<string>));
            // Unlike its neighbours, a missing value falls back to false instead of null, and T
            // here is plain bool.
            var setUserPhotoEnabled = GetSettingsValue(stagingConfigFileReader, "global.setuserphoto.enabled", v => bool.Parse(v), () => false);
            // Advanced settings bypass GetSettingsValue, so there is no default fallback, no
            // per-key logging and no BadFormat wrapping at this point. A DataReadException from
            // this call keeps its reason; any other exception is wrapped by ReadAsync.
            var advancedSettings = stagingConfigFileReader.GetAdvancedSettings();

            // Arguments are positional and not in read order; for example, the log level comes
            // before its location. Several neighbours share a type, such as the int? limits and
            // the bool? proxy flags, so a swapped pair would still compile.
            var generalConfigurationBundle = new GeneralConfiguration(
                logFileLevel,
                logFileLocation,
                runtimeServicePort,
                fileTransferConcurrentDownloadLimit,
                fileTransferConcurrentUploadLimit,
                maximumFileSize,
                adminConfigurableModalities,
                userConfigurablemodalities,
                messageComposingStateEnabled,
                maximumMessageLength,
                maximumRichTextMessageLength,
                licenseToken,
                proxyServerEnabled,
                proxyServerUseSystemDefault,
                proxyServerAddress,
                proxyServerBypassList?.ToList(),
                setUserPhotoEnabled,
                advancedSettings
            );
            return generalConfigurationBundle;
        }

        /// <summary>
        /// Reads the connector settings group by group. Each value becomes null when missing
        /// outside Default mode, except the default domain, which falls back to an empty string.
        /// </summary>
        private UcmaAdaptorConfiguration LoadUcmaAdaptorConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // Auto provisioning
            var autoProvisioningEnabled = GetSettingsValue(stagingConfigFileReader, "connector.ucma.autoprovisioning.enabled", v => bool.Parse(v), () => default(bool?));
            var autoProvisioningApplicationId = GetSettingsValue(stagingConfigFileReader, "connector.ucma.autoprovisioning.applicationid", v => v, () => default(string));

            // Connector
            var serverVersion = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.serverversion",
                v => (UcmaServerVersion?)Enum.Parse(typeof(UcmaServerVersion), v, true),
                () => default(UcmaServerVersion?)
            );
            // The server name is kept as raw text; its port is read separately below.
            var serverName = GetSettingsValue(stagingConfigFileReader, "connector.ucma.servername", v => v, () => default(string));
            var serverPort = GetSettingsValue(stagingConfigFileReader, "connector.ucma.serverport", v => int.Parse(v), () => default(int?));
            var listenPort = GetSettingsValue(stagingConfigFileReader, "connector.ucma.listenport", v => int.Parse(v), () => default(int?));
            var certificateSearchCriteria = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.certificatethumbprint",
                v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                () => (CertificateSearchCriteria)default
            );

            // Group chat
            var groupChatAutoProvision = GetSettingsValue(stagingConfigFileReader, "connector.ucma.groupchat.autoprovision", v => bool.Parse(v), () => default(bool?));
            var groupChatLookupServerAddress = GetSettingsValue(stagingConfigFileReader, "connector.ucma.groupchat.lookupserveraddress", v => v, () => default(string));

            // Active Directory
            var activeDirectoryAutoDiscover = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.autodiscover", v => bool.Parse(v), () => default(bool?));
            // The key ends in forestname; only the local variable uses a different spelling.
            var activeDirectoryForrestName = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.forestname", v => v, () => default(string));
            var activeDirectoryServerName = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.servername", v => v, () => default(string));
            var activeDirectoryUseDefaultPort = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.usedefaultport", v => bool.Parse(v), () => default(bool?));
            var activeDirectoryPort = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.port", v => int.Parse(v), () => default(int?));
            var activeDirectoryQueryTimeout = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.timeoutseconds", v => int.Parse(v), () => default(int?));
            var activeDirectoryUseDefaultNamingContext = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.usedefaultnamingcontext", v => bool.Parse(v), () => default(bool?));
            var activeDirectoryNamingContext = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.namingcontext", v => v, () => default(string));
            var activeDirectorySearchFilter = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.searchfilter", v => v, () => default(string));
            // This default is an empty string instead of null, so a missing key here yields ""
            // where most others yield null.
            var activeDirectoryDefaultDomain = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.defaultdomain", v => v, () => string.Empty);

            // Preferences
            var localPreferencesPath = GetSettingsValue(stagingConfigFileReader, "connector.ucma.localpreferencesrepository", v => v, () => default(string));

            // Managed platform
            var managedPlatformHostname = GetSettingsValue(stagingConfigFileReader, "connector.ucma.localserverhostname", v => v, () => default(string));
            var platformUseUntrustedConnection = GetSettingsValue(stagingConfigFileReader, "connector.ucma.platform.useuntrustedconnection", v => bool.Parse(v), () => default(bool?));
            var platformSecurityDisabled = GetSettingsValue(stagingConfigFileReader, "connector.ucma.platform.security.disabled", v => bool.Parse(v), () => default(bool?));
            var sipAuthenticationProtocol = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.platform.sipauthenticationprotocol",
                v => (SipAuthenticationProtocol?)Enum.Parse(typeof(SipAuthenticationProtocol), v, true),
                () => default(SipAuthenticationProtocol?)
            );
            // The group membership flag and its name are read independently, and neither read
            // depends on the other's value.
            var requireActiveDirectoryGroupMembership = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.groupmembership.enabled", v => bool.Parse(v), () => default(bool?));
            var requireActiveDirectoryGroupMembershipName = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.groupmembership.name", v => v, () => default(string));

            // Conversation history
            var savingConversationHistoryEnabled = GetSettingsValue(stagingConfigFileReader, "connector.ucma.conversationhistory.savingenabled", v => bool.Parse(v), () => default(bool?));
            var loadingConversationHistoryEnabled = GetSettingsValue(stagingConfigFileReader, "connector.ucma.conversationhistory.loadingenabled", v => bool.Parse(v), () => default(bool?));

            // Remaining preferences
            var customPreferencesPath = GetSettingsValue(stagingConfigFileReader, "connector.ucma.custompreferencesrepository", v => v, () => default(string));

            // Exchange
            var exchangeAutodiscoveryEnabled = GetSettingsValue(stagingConfigFileReader, "connector.ucma.exchange.autodiscovery.enabled", v => bool.Parse(v), () => default(bool?));
            var exchangeAutodiscoveryDefaultUrls = GetSettingsValue(stagingConfigFileReader, "connector.ucma.exchange.autodiscovery.usedefaulturls", v => bool.Parse(v), () => default(bool?));
            // The result of ParseAsCollection is passed on without ToList, unlike the proxy bypass
            // list in the general section, which is materialised.
            var exchangeAutodiscoveryUrls = GetSettingsValue(stagingConfigFileReader, "connector.ucma.exchange.autodiscovery.urls", StagingConfigurationValueParserSerializer.ParseAsCollection, () => default(IEnumerable<string>));
            var exchangeWebServicesUrl = GetSettingsValue(stagingConfigFileReader, "connector.ucma.exchange.ewsurl", v => v, () => default(string));
            var privateFileTransferCachePath = GetSettingsValue(stagingConfigFileReader, "connector.ucma.privatefiletransfercache", v => v, () => default(string));

            // Session Behavior
            var sessionIdleTimeout = GetSettingsValue(stagingConfigFileReader, "connector.ucma.session.idletimeout", v => int.Parse(v), () => default(int?));
            var sessionAwayTimeout = GetSettingsValue(stagingConfigFileReader, "connector.ucma.session.awaytimeout", v => int.Parse(v), () => default(int?));
            var sessionDeclineIncomingConversationsWhileAway = GetSettingsValue(stagingConfigFileReader, "connector.ucma.session.declineincomingconversationswhileaway", v => bool.Parse(v), () => default(bool?));

            // combined
            var ucmaPlatformConfigurationBundle = new UcmaAdaptorConfiguration(
                autoProvisioningEnabled,
                autoProvisioningApplicationId,
                serverVersion,
                serverName,
                serverPort,
                listenPort,
                certificateSearchCriteria,
                groupChatAutoProvision,
                groupChatLookupServerAddress,
                activeDirectoryAutoDiscover,
                activeDirectoryForrestName,
                activeDirectoryServerName,
                activeDirectoryUseDefaultPort,
                activeDirectoryPort,
                activeDirectoryQueryTimeout,
                activeDirectoryUseDefaultNamingContext,
                activeDirectoryNamingContext,
                activeDirectorySearchFilter,
                activeDirectoryDefaultDomain,
                requireActiveDirectoryGroupMembership,
                requireActiveDirectoryGroupMembershipName,
                localPreferencesPath,
                managedPlatformHostname,
                platformUseUntrustedConnection,
                platformSecurityDisabled,
                sipAuthenticationProtocol,
                savingConversationHistoryEnabled,
                loadingConversationHistoryEnabled,
                customPreferencesPath,
                exchangeAutodiscoveryEnabled,
                exchangeAutodiscoveryDefaultUrls,
                exchangeAutodiscoveryUrls,
                exchangeWebServicesUrl,
                privateFileTransferCachePath,
                sessionIdleTimeout,
                sessionAwayTimeout,
                sessionDeclineIncomingConversationsWhileAway
            );
            return ucmaPlatformConfigurationBundle;
        }

        /// <summary>
        /// Reads the mobile settings. Each value becomes null when missing outside Default mode,
        /// except the three policy flags at the end, which default to true.
        /// </summary>
        private MobileChatFeatureConfiguration LoadMobileChatFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // Five certificate settings in this section use the same thumbprint criteria in the
            // local machine's personal store; each is read from its own key.
            var authenticationCertificateSearchCriteria = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.authentication.certificatethumbprint",
                v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                () => (CertificateSearchCriteria)default
            );
            var hostname = GetSettingsValue(stagingConfigFileReader, "mobile.hostname", v => v, () => default(string));
            var socketServerSecurityDisabled = GetSettingsValue(stagingConfigFileReader, "mobile.socketserver.security.disabled", v => bool.Parse(v), () => default(bool?));
            var identificationServiceSecurityDisabled = GetSettingsValue(stagingConfigFileReader, "mobile.identificationservice.security.disabled", v => bool.Parse(v), () => default(bool?));
            var sessionServiceSecurityDisabled = GetSettingsValue(stagingConfigFileReader, "mobile.sessionservice.security.disabled", v => bool.Parse(v), () => default(bool?));
            var socketServerCertificateSearchCriteria = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.socketserver.certificatethumbprint",
                v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                () => (CertificateSearchCriteria)default
            );
            var identificationServiceCertificateSearchCriteria = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.identificationservice.certificatethumbprint",
                v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                () => (CertificateSearchCriteria)default
            );
            var sessionServiceCertificateSearchCriteria = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.sessionservice.certificatethumbprint",
                v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                () => (CertificateSearchCriteria)default
            );
            var sessionServiceOverrideConfiguration = GetSettingsValue(stagingConfigFileReader, "mobile.sessionservice.overrideconfiguration", v => bool.Parse(v), () => default(bool?));
            var sessionServiceLongPollingEnabled = GetSettingsValue(stagingConfigFileReader, "mobile.sessionservice.longpollingenabled", v => bool.Parse(v), () => default(bool?));
            var socketServerPort = GetSettingsValue(stagingConfigFileReader, "mobile.socketserver.port", v => int.Parse(v), () => default(int?));
            var publicEndpointsFileDownloadServiceBaseUrl = GetSettingsValue(stagingConfigFileReader, "mobile.proxy.externalfiledownloadservicebaseurl", v => v, () => default(string));
            var publicSessionServiceBaseUrl = GetSettingsValue(stagingConfigFileReader, "mobile.proxy.sessionservicebaseurl", v => v, () => default(string));
            var identificationServicePort = GetSettingsValue(stagingConfigFileReader, "mobile.identificationservice.port", v => int.Parse(v), () => default(int?));
            var sessionServicePort = GetSettingsValue(stagingConfigFileReader, "mobile.sessionservice.port", v => int.Parse(v), () => default(int?));
            // As with the modalities, ToList makes any unknown platform name fail inside
            // GetSettingsValue, where it is reported as BadFormat for mobile.platforms.
            var mobilePlatformsEnabled = GetSettingsValue(stagingConfigFileReader, "mobile.platforms", v => StagingConfigurationValueParserSerializer.ParseAsCollection(v).Select(p => (MobileChatPlatformIdentifier)Enum.Parse(typeof(MobileChatPlatformIdentifier), p, true)).ToList(), () => (List<MobileChatPlatformIdentifier>)default);
            var appleSendNotificationCertificateDisableChainValidation = GetSettingsValue(stagingConfigFileReader, "mobile.apns.certificaterevocationcheckdisabled", v => bool.Parse(v), () => default(bool?));
            var appleSendNotificationCertificateSearchCriteria = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.apns.certificatethumbprint",
                v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                () => (CertificateSearchCriteria)default
            );
            var appleSendNotificationHost = GetSettingsValue(stagingConfigFileReader, "mobile.apns.hostname", v => v, () => default(string));
            var appleSendNotificationPort = GetSettingsValue(stagingConfigFileReader, "mobile.apns.port", v => int.Parse(v), () => default(int?));
            var appleSendNotificationDisabled = GetSettingsValue(stagingConfigFileReader, "mobile.apns.disabled", v => bool.Parse(v), () => default(bool?));
            var googleSendNotificationUrl = GetSettingsValue(stagingConfigFileReader, "mobile.fcm.url", v => v, () => default(string));
            var sessionPoolUsagePermitted = GetSettingsValue(stagingConfigFileReader, "mobile.pooling.enabled", v => bool.Parse(v), () => default(bool?));
            // Redacted in the verbose log because the key is in SensitiveSettingsKeys.
            var sessionPoolConnectionString = GetSettingsValue(stagingConfigFileReader, "mobile.pooling.connectionstring", v => v, () => default(string));
            var sessionExpirationEnabled = GetSettingsValue(stagingConfigFileReader, "mobile.sessionexpiration.enabled", v => bool.Parse(v), () => default(bool?));
            var sessionExpirationTimeoutIntervalSeconds = GetSettingsValue(stagingConfigFileReader, "mobile.sessionexpiration.timeoutintervalseconds", v => int.Parse(v), () => default(int?));
            // Here T is plain bool, and a missing key outside Default mode gives true. The same
            // holds for the two following policy keys, so an absent key leaves the matching
            // disabled flag set.
            var registrationCopyPasteDisabled = GetSettingsValue(stagingConfigFileReader, "mobile.policies.copypastedisabled", v => bool.Parse(v), () => true);
            var registrationPushNotificationConversationInfoDisabled = GetSettingsValue(stagingConfigFileReader, "mobile.policies.notificationconversationinformationdisabled", v => bool.Parse(v), () => true);
            var registrationPushNotificationPreviewsDisabled = GetSettingsValue(stagingConfigFileReader, "mobile.policies.notificationmessagepreviewdisabled", v => bool.Parse(v), () => true);

            // Near the end, previews-disabled is passed before conversation-info-disabled, the
            // reverse of the read order. Both are bool, so only the constructor's parameter order
            // decides which value lands where.
            var mobileChatFeatureConfigurationBundle = new MobileChatFeatureConfiguration(
                hostname,
                socketServerPort,
                publicEndpointsFileDownloadServiceBaseUrl,
                publicSessionServiceBaseUrl,
                identificationServicePort,
                sessionServicePort,
                socketServerSecurityDisabled,
                socketServerCertificateSearchCriteria,
                identificationServiceSecurityDisabled,
                identificationServiceCertificateSearchCriteria,
                sessionServiceOverrideConfiguration,
                sessionServiceSecurityDisabled,
                sessionServiceCertificateSearchCriteria,
                authenticationCertificateSearchCriteria,
                mobilePlatformsEnabled,
                appleSendNotificationCertificateSearchCriteria,
                appleSendNotificationHost,
                appleSendNotificationPort,
                appleSendNotificationCertificateDisableChainValidation,
                appleSendNotificationDisabled,
                sessionServiceLongPollingEnabled,
                googleSendNotificationUrl,
                sessionPoolUsagePermitted,
                sessionPoolConnectionString,
                sessionExpirationEnabled,
                sessionExpirationTimeoutIntervalSeconds,
                registrationCopyPasteDisabled,
                registrationPushNotificationPreviewsDisabled,
                registrationPushNotificationConversationInfoDisabled);
            return mobileChatFeatureConfigurationBundle;
        }

        /// <summary>
        /// Reads two add-in settings, and each becomes null when missing outside Default mode.
        /// </summary>
        private AddInsConfiguration LoadAddInsConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var enabled = GetSettingsValue(stagingConfigFileReader, "global.service.addins.enabled", v => bool.Parse(v), () => default(bool?));
            // ParseAsDictionary is used directly as the converter, so any error it raises is
            // reported as BadFormat for this key.
            var urlRewriteRuleBundle = GetSettingsValue(stagingConfigFileReader, "global.service.addins.urlrewriterules", StagingConfigurationValueParserSerializer.ParseAsDictionary, () => default(IDictionary<string, string>));

            return new AddInsConfiguration(enabled, urlRewriteRuleBundle);
        }

        /// <summary>
        /// Reads the web client settings. Each becomes null when missing outside Default mode,
        /// except mechanism selection, which defaults to false.
        /// </summary>
        private WebClientFeatureConfiguration LoadWebClientFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var longPollingInactivityDelayUntilSessionTimeoutSeconds = GetSettingsValue(stagingConfigFileReader, "web.longpolling.sessiontimeoutseconds", v => int.Parse(v), () => default(int?));
            var securityDisabled = GetSettingsValue(stagingConfigFileReader, "web.service.security.disabled", v => bool.Parse(v), () => default(bool?));
            var servicePort = GetSettingsValue(stagingConfigFileReader, "web.service.port", v => int.Parse(v), () => default(int?));
            var certificateSearchCriteria = GetSettingsValue(
                stagingConfigFileReader,
                "web.service.certificatethumbprint",
                v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                () => (CertificateSearchCriteria)default
            );
            var sessionInactivityDelaySeconds = GetSettingsValue(stagingConfigFileReader, "web.session.inactivitytimeoutseconds", v => int.Parse(v), () => default(int?));
            // ToList keeps any Enum.Parse failure for an unknown mechanism inside the conversion,
            // where it becomes BadFormat for this key.
            var authenticationMechanisms = GetSettingsValue(
                stagingConfigFileReader,
                "web.authentication.mechanisms",
                v => StagingConfigurationValueParserSerializer.ParseAsCollection(v).Select(p => (AuthenticationMechanism)Enum.Parse(typeof(AuthenticationMechanism), p, true)).ToList(),
                () => (List<AuthenticationMechanism>)default
            );
            var windowsAuthenticationProtocol = GetSettingsValue(
                stagingConfigFileReader,
                "web.authentication.windowsprotocol",
                v => (WindowsAuthenticationProtocol?)Enum.Parse(typeof(WindowsAuthenticationProtocol), v, true),
                () => default(WindowsAuthenticationProtocol?)
            );
            var iisAuthenticationHttpHeaderName = GetSettingsValue(stagingConfigFileReader, "web.authentication.httpheadername", v => v, () => default(string));
            var certificateAuthenticationPolicyResourceCertificateFingerprint = GetSettingsValue(
                stagingConfigFileReader,
                "web.authentication.certificatethumbprint",
                v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                () => (CertificateSearchCriteria)default
            );
            var clientUnauthenticatedRedirectUrl = GetSettingsValue(stagingConfigFileReader, "web.redirecturl.authenticationfailure", v => v, () => default(string));
            var clientUnauthenticatedLogoffUrl = GetSettingsValue(stagingConfigFileReader, "web.redirecturl.logoff", v => v, () => default(string));
            // Plain bool with a false default when missing outside Default mode.
            var authenticationMechanismSelectionEnabled = GetSettingsValue(stagingConfigFileReader, "web.authentication.mechanismselectionenabled", v => bool.Parse(v), () => false);
            var basePath = GetSettingsValue(stagingConfigFileReader, "web.service.basepath", v => v, () => default(string));

            // The logoff URL is passed before the redirect URL, the reverse of the read order.
            // Both are strings, so the constructor's parameter order alone matches them.
            var webClientFeatureConfigurationBundle = new WebClientFeatureConfiguration(
                    longPollingInactivityDelayUntilSessionTimeoutSeconds,
                    securityDisabled,
                    servicePort,
                    certificateSearchCriteria,
                    sessionInactivityDelaySeconds,
                    authenticationMechanisms,
                    windowsAuthenticationProtocol,
                    iisAuthenticationHttpHeaderName,
                    certificateAuthenticationPolicyResourceCertificateFingerprint,
                    clientUnauthenticatedLogoffUrl,
                    clientUnauthenticatedRedirectUrl,
                    authenticationMechanismSelectionEnabled,
                    basePath
            );
            return webClientFeatureConfigurationBundle;
        }

        /// <summary>
        /// Reads the single ICE server list and wraps it in a CallRoutingConfiguration.
        /// </summary>
        private CallRoutingConfiguration LoadCallRoutingConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // The size argument 3 pairs with the factory lambda, which reads tuple[0], tuple[1]
            // and tuple[2] as the three IceServerConfiguration arguments in that order. When the
            // key is missing outside Default mode, the whole collection is null.
            var iceServers = GetSettingsValue(
                stagingConfigFileReader,
                "global.service.iceservers",
                value => StagingConfigurationValueParserSerializer.ParseAsTupleCollection(value, 3, tuple => new IceServerConfiguration(tuple[0], tuple[1], tuple[2])),
                () => default(IEnumerable<IceServerConfiguration>)
            );

            var callRoutingConfiguration = new CallRoutingConfiguration(iceServers);

            return callRoutingConfiguration;
        }

        /// <summary>
        /// Reads the group alias flag and connection string; both become null when missing outside
        /// Default mode.
        /// </summary>
        private GroupAliasesConfiguration LoadGroupAliasesConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var groupAliasesEnabled = GetSettingsValue(stagingConfigFileReader, "connector.groupaliases.enabled", v => bool.Parse(v), () => default(bool?));
            // The connection string is read inline within the constructor call, after the enabled
            // flag. Its key is in SensitiveSettingsKeys, so the value is redacted in the verbose
            // log.
            var groupAliasesConfigurationBundle = new GroupAliasesConfiguration(groupAliasesEnabled, GetSettingsValue(stagingConfigFileReader, "connector.groupaliases.connectionstring", v => v, () => default(string)));
            return groupAliasesConfigurationBundle;
        }
    }
}

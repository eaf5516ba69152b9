/*
 * Reads a pre-2.6 installation's configuration into one ConfigurationBundle, finding the files
 * under a host installation directory through an environment abstraction. IsReadableAsync and
 * ReadAsync both run the same check that five files exist, and ReadAsync throws unless that check
 * passes. ReadAsync then opens the app config, WCF behaviors and logging files and wraps each
 * stream in a reader from the injected factory. It hands those readers to one static loader per
 * configuration section. Each loader pulls single values through small helpers that convert the
 * raw text, substitute a null default when a key is missing, and log what was read while hiding a
 * fixed set of sensitive keys.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.PreV26.Model;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.PreV26
{
    /// <summary>
    /// The only instance state is the installation directory and the reader factory, both set once
    /// in the constructor. No per-read state is kept, so each ReadAsync call opens, uses and
    /// disposes its own streams.
    /// </summary>
    internal sealed class ConfigurationReader : IReader<IConfigurationEnvironment, ConfigurationBundle>
    {
        /// <summary>
        /// Label for the read operation; it feeds the shared description that is attached to
        /// success results and to rejections alike.
        /// </summary>
        private const string OperationName = "Read configuration pre-v2.6";
        /// <summary>
        /// Locations relative to the host installation directory. The app config sits at the
        /// directory root and the rest sit under Config. GetConfigFilePath joins each one to the
        /// directory before any existence check or open.
        /// </summary>
        private const string AppConfigFilePath = "CaldaVex.Core.Host.exe.config";
        private const string LoggingConfigFilePath = "Config/log.config";
        private const string WcfBehaviorsConfigFilePath = "Config/wcfbehaviors.config";
        private const string WcfServicesConfigFilePath = "Config/wcfservices.config";
        private const string WcfBindingsConfigFilePath = "Config/wcfbindings.config";
        
        /// <summary>
        /// Built once and reused, so every ReadableStatus, rejection and ReadResult produced by
        /// this reader refers to this same description instance.
        /// </summary>
        private static readonly IReadOperationDescription ReadOperationDescription = new ReadOperationDescription(OperationName);
        /// <summary>
        /// Shared success status returned by CanRead when all five files exist. It is built from
        /// the description alone, unlike the failure statuses, which each wrap a
        /// ReadOperationRejection.
        /// </summary>
        private static readonly ReadableStatus SuccessfulReadableState = new ReadableStatus(ReadOperationDescription);

        /// <summary>
        /// App settings keys whose raw and parsed values GetAppSettingsValue replaces with
        /// '&lt;hidden&gt;' in its verbose log. Matching ignores case, so 'FoundationApi.SuperUser'
        /// is hidden just like the lower-case form. Only the success log consults this set. The
        /// missing-key log prints the default value instead, and every caller in this file supplies
        /// null as that default.
        /// </summary>
        private static readonly ISet<string> SensitiveAppSettingsKeys = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "foundationapi.superuser",
            "foundationapi.authentication.encryptionkey",
            "connector.ma.sso.tokengeneratingpassword",
            "connector.ma.custompreferencesdatabaseconnectionstring"
        };

        /// <summary>
        /// Root that every relative config path is combined with; it is stored as given, without
        /// validation. If it is relative, the combined paths stay relative, and the log messages
        /// show them expanded by Path.GetFullPath against the process's current directory.
        /// </summary>
        private readonly string hostInstallationDirectory;
        /// <summary>
        /// Creates the typed file readers around the streams that ReadAsync opens. ReadAsync
        /// disposes those streams in its finally block once all loaders have run, so the readers
        /// are only used inside that one call.
        /// </summary>
        private readonly IConfigFileReaderFactory configFileReaderFactory;

        /// <summary>
        /// Stores both dependencies without null checks. A null directory first shows up when
        /// Path.Combine builds a path in CanRead, and a null factory first shows up when ReadAsync
        /// requests a reader.
        /// </summary>
        public ConfigurationReader(string hostInstallationDirectory, IConfigFileReaderFactory configFileReaderFactory)
        {
            this.hostInstallationDirectory = hostInstallationDirectory;
            this.configFileReaderFactory = configFileReaderFactory;
        }

        /// <summary>
        /// Runs the synchronous existence check and returns the status in an already completed
        /// task. A missing file is reported as a non-readable status rather than thrown.
        /// </summary>
        public Task<ReadableStatus> IsReadableAsync(IConfigurationEnvironment environment)
        {
            return Task.FromResult(CanRead(environment));
        }

        /// <summary>
        /// Not an async method: all work runs synchronously on the caller's thread and the result
        /// comes back as a completed task. Any exception therefore escapes from the call itself
        /// instead of being stored in the returned task. A caller that starts the call and awaits
        /// later gets the exception at the call site, not at the await.
        /// </summary>
        public Task<ReadResult<ConfigurationBundle>> ReadAsync(IConfigurationEnvironment environment)
        {
            // Repeats the check that IsReadableAsync performs, so a caller that skips that step
            // still cannot read an environment that lacks any of the five files.
            ReadableStatus environmentReadable = CanRead(environment);
            
            if (!environmentReadable.IsReadable)
            {
                // The message joins the rejections with commas, which relies on each rejection's
                // string form. This is thrown before the try block, so the ArgumentException
                // reaches the caller as is and is not wrapped in a DataReadException.
                var exceptionMessage = string.Format("The environment cannot be read for version 'pre-2.6' by this reader due to '{0}'", string.Join(",", environmentReadable.RejectedOperations));
                throw new ArgumentException(exceptionMessage);
            }

            // Declared outside the try so the finally block can reach them. Each stays null until
            // its open succeeds, so if the second open throws, only the first stream gets
            // disposed.
            Stream appConfigFileStream = null;
            Stream wcfBehaviorsConfigFileStream = null;
            Stream loggingConfigFileStream = null;

            // Whatever is thrown in here ends up in the catch below: a failed open, a reader
            // factory error, a conversion error inside a loader, or a non-missing
            // DataReadException rethrown by a helper.
            try
            {
                // Only three of the five files that CanRead requires are opened. The WCF services
                // and bindings files have to exist, but this method does not parse their contents.
                var appConfigFilePath = GetConfigFilePath(AppConfigFilePath);
                var wcfBehaviorsConfigFilePath = GetConfigFilePath(WcfBehaviorsConfigFilePath);
                var loggingConfigFilePath = GetConfigFilePath(LoggingConfigFilePath);
                
                // Full paths are computed only for these log lines. The environment receives the
                // combined paths exactly as GetConfigFilePath built them.
                Logger.Verbose("Reading pre-version 2.6 configuration.");
                Logger.Verbose("Reading from app config file at '{0}'.", Path.GetFullPath(appConfigFilePath));
                Logger.Verbose("Reading from wcf behaviors file at '{0}'.", Path.GetFullPath(wcfBehaviorsConfigFilePath));
                Logger.Verbose("Reading from logging config at '{0}'.", Path.GetFullPath(loggingConfigFilePath));
                
                // Each stream is opened and wrapped by its reader before the next file is opened.
                // A failure on a later file therefore leaves the earlier streams for the finally
                // block to dispose.
                appConfigFileStream = environment.OpenFileForReading(appConfigFilePath);
                var appConfigFileReader =
                    configFileReaderFactory.GetAppConfigFileReader(appConfigFileStream);

                wcfBehaviorsConfigFileStream = environment.OpenFileForReading(wcfBehaviorsConfigFilePath);
                var wcfBehaviorsConfigFileReader =
                    configFileReaderFactory.GetWcfBehaviorsConfigFileReader(wcfBehaviorsConfigFileStream);

                loggingConfigFileStream = environment.OpenFileForReading(loggingConfigFilePath);
                var loggingConfigFileReader =
                    configFileReaderFactory.GetLoggingConfigFileReader(loggingConfigFileStream);

                // Sections are loaded one after another from the same three readers. The first
                // value that fails conversion aborts the whole read, whereas missing keys do not,
                // because the helpers turn them into nulls. The logging reader is used only by the
                // general section. The WCF behaviors reader is used only by the Foundation API,
                // SharePoint and web client sections.
                var generalConfig = LoadGeneralConfiguration(appConfigFileReader, loggingConfigFileReader);
                var foundationApiConfig = LoadFoundationApiFeatureConfiguration(appConfigFileReader, wcfBehaviorsConfigFileReader);
                var groupChatAdaptorConfig = LoadGroupChatAdaptorConfiguration(appConfigFileReader);
                var mindAlignAdaptorConfig = LoadMindAlignAdaptorConfiguration(appConfigFileReader);
                var mobileChatFeatureConfig = LoadMobileChatFeatureConfiguration(appConfigFileReader);
                var sharePointFeatureConfig = LoadSharePointFeatureConfiguration(appConfigFileReader, wcfBehaviorsConfigFileReader);
                var webClientFeatureConfig = LoadWebClientFeatureConfiguration(appConfigFileReader, wcfBehaviorsConfigFileReader);

                // Arguments are matched to the bundle constructor by position, and that order
                // differs from the load order above, so the Foundation API section comes first
                // here.
                var configBundle = new ConfigurationBundle(foundationApiConfig,
                                                           generalConfig,
                                                           groupChatAdaptorConfig,
                                                           mindAlignAdaptorConfig,
                                                           mobileChatFeatureConfig,
                                                           sharePointFeatureConfig,
                                                           webClientFeatureConfig);



                // The result carries the same shared operation description that success and
                // rejection statuses use.
                return Task.FromResult(new ReadResult<ConfigurationBundle>(configBundle, ReadOperationDescription));
            }
            catch (Exception ex)
            {
                // Every failure is rewrapped with the Unknown reason, including a
                // DataReadException whose own reason was something other than MissingData. The
                // original exception, with its reason, stays reachable as the inner exception.
                throw new DataReadException<ReadConfigurationFailureReason>("Could not read environment as pre-2.6 configuration. See the inner exception for details.", ex, ReadConfigurationFailureReason.Unknown);
            }
            finally
            {
                // Runs after success, after the wrapping throw above, and after a partial open.
                // The null-conditional call skips any stream that was never opened.
                appConfigFileStream?.Dispose();
                wcfBehaviorsConfigFileStream?.Dispose();
                loggingConfigFileStream?.Dispose();
            }
        }

        /// <summary>
        /// Fixed label that names this reader's layout and does not depend on the directory it was
        /// built with.
        /// </summary>
        public override string ToString()
        {
            return "[Configuration Reader: Version='pre-2.6']";
        }

        #region Static Methods

        /// <summary>
        /// Reads one value from the logging configuration and converts it, falling back to a
        /// default if anything goes wrong. Unlike GetAppSettingsValue, this catches every
        /// exception, whether it comes from the reader or from the conversion. A malformed logging
        /// level therefore yields the default instead of aborting the read. The description is only
        /// a label for the log messages, not a lookup key.
        /// </summary>
        private static T GetLoggingConfigValue<T>(string description,
                                                  ILoggingConfigFileReader loggingConfigFileReader,
                                                  Func<ILoggingConfigFileReader, string> readFunc,
                                                  Func<string, T> conversionFunc,
                                                  Func<T> defaultFunc)
        {
            try
            {
                // The read function decides which logging setting is fetched; it receives the
                // reader passed into this method.
                string value = readFunc(loggingConfigFileReader);
                T conversion = conversionFunc(value);
                // Logged in full, because logging values never pass through the sensitive-key
                // filter.
                Logger.Verbose("Loaded configuration key '{0}' from logging configuration as '{1}' and parsed as '{2}'.",
                               description,
                               value,
                               conversion);
                return conversion;
            }
            catch (Exception ex)
            {
                // The default factory runs only on failure. Both callers return null, which is
                // logged as '<null>' and becomes the section's value.
                var value = defaultFunc();
                Logger.Error("Failed to load '{0}' configuration from logging configuration. See the exception for details. Loading default value '{1}'.",
                             ex,
                             description,
                             value == null ? "<null>" : value.ToString());

                return value;
            }
        }

        /// <summary>
        /// Reads one app setting and converts it. Only a DataReadException whose reason is
        /// MissingData counts as absent and produces the default. Any other read failure is
        /// rethrown, and conversion exceptions are not caught at all. For
        /// 'global.service.serviceinfo.port', '8080' becomes 8080 and a missing key becomes null.
        /// 'abc' makes int.Parse throw a FormatException, which ReadAsync rewraps as a failed read.
        /// </summary>
        private static T GetAppSettingsValue<T>(IAppConfigFileReader appConfigFileReader,
                                              string appSettingsKey,
                                              Func<string, T> conversionFunc,
                                              Func<T> defaultFunc)
        {
            string value;
            try
            {
                value = appConfigFileReader.GetAppSettingValue(appSettingsKey);
            }
            catch (DataReadException<ReadConfigurationFailureReason> ex)
            {
                if(ex.FailureReason != ReadConfigurationFailureReason.MissingData)
                    throw;

                // A missing key is logged at error level, but the read goes on. The logged value
                // is the default's string form, or '<null>' when the default is null, as it is for
                // every caller in this file.
                var defaultValue = defaultFunc();
                Logger.Error("Failed to read configuration key '{0}' from app settings as it is missing. Loading default value '{1}'.", appSettingsKey, defaultValue == null ? "<null>" : defaultValue.ToString());
                return defaultValue;
            }

            // Conversion runs outside the try, so the MissingData handling above never applies to
            // a parse failure.
            var converted = conversionFunc(value);
            var isSensitive = SensitiveAppSettingsKeys.Contains(appSettingsKey);
            // The cast to object gives both branches of the conditional a common type when T is
            // not string. Without it, pairing the '<hidden>' string with a converted int? or enum
            // value would not compile.
            Logger.Verbose("Read configuration key '{0}' from app settings as '{1}' and parsed as '{2}'.", appSettingsKey, isSensitive ? "<hidden>" : value, isSensitive ? (object)"<hidden>" : converted);
            return converted;
        }

        /// <summary>
        /// Looks up the certificate configured on a named WCF behavior. As with app settings, only
        /// a MissingData failure is downgraded, here to null criteria plus an error log that
        /// includes the exception.
        /// </summary>
        private static CertificateSearchCriteria GetCertificateFromWcfBehaviors(IWcfBehaviorsConfigFileReader wcfBehaviorsConfigFileReader,
            string behaviorName)
        {
            try
            {
                var certSearchInfo = wcfBehaviorsConfigFileReader.GetCertificateForBehavior(behaviorName);

                Logger.Verbose("Read certificate for WCF behavior '{0}' as '{1}'.", behaviorName, certSearchInfo);
                return certSearchInfo;
            }
            catch (DataReadException<ReadConfigurationFailureReason> ex)
            {
                // Any other failure reason propagates to ReadAsync, which rewraps it and aborts
                // the whole read.
                if (ex.FailureReason != ReadConfigurationFailureReason.MissingData)
                    throw;

                Logger.Error("Failed to load certificate for WCF behavior '{0}'. See inner exception for details. Loading default value '<null>'.", ex, behaviorName);
                // Callers receive null and build their section with no certificate criteria.
                return null;
            }
        }

        /// <summary>
        /// Builds the general section from both the logging file and the app settings. The two
        /// logging values go through the forgiving logging helper and the nine app settings go
        /// through the strict one. A non-numeric port or non-boolean flag here therefore fails the
        /// whole read, while a bad logging value does not.
        /// </summary>
        private static GeneralConfiguration LoadGeneralConfiguration(IAppConfigFileReader appConfigFileReader,
                                                                     ILoggingConfigFileReader loggingConfigFileReader)
        {
            // Passed through as text, so an unreadable or missing log location becomes null.
            var logFileLocation = GetLoggingConfigValue("log file location",
                                                        loggingConfigFileReader,
                                                        lcfr => loggingConfigFileReader.GetLogFileLocation(),
                                                        v => v,
                                                        () => null);
            
            // The cast to LoggingLevel? makes T nullable so that the null default type-checks. If
            // GetLoggingLevel throws on the text, the catch-all in GetLoggingConfigValue supplies
            // null.
            var logFileLevel = GetLoggingConfigValue("logging level",
                                                        loggingConfigFileReader,
                                                        lcfr => lcfr.GetLoggingLevel(),
                                                        v => (LoggingLevel?)ConfigurationValueParser.GetLoggingLevel(v),
                                                         () => (LoggingLevel?)null);

            // The nullable casts in these conversions fix T as a nullable type. That lets each
            // default lambda return null, so a missing key stays distinguishable from zero or
            // false.
            var globalServiceAdaptorType = GetAppSettingsValue(appConfigFileReader,
                                                               "global.service.connectortype",
                                                               v => (AdaptorType?)ConfigurationValueParser.GetAdaptorType(v),
                                                               () => (AdaptorType?)null);


            var globalServicePort = GetAppSettingsValue(appConfigFileReader,
                                                        "global.service.serviceinfo.port",
                                                        v => (int?)int.Parse(v),
                                                        () => (int?)null);

            // This default lambda needs no cast, because the conversion lambda has already fixed T
            // as bool?.
            var messageCompositionStateEnabled = GetAppSettingsValue(appConfigFileReader,
                                                                     "global.message.composingstateenabled",
                                                                     v => (bool?)bool.Parse(v),
                                                                     () => null);

            var messageDisableIm = GetAppSettingsValue(appConfigFileReader,
                                                       "global.message.disableim",
                                                       v => (bool?)bool.Parse(v),
                                                       () => null);

            // int.Parse uses the current culture and rejects empty text, decimals and values
            // outside the int range. '2' parses, but '2.5' or '' aborts the read.
            var fileTransferMaxConcurrentDownloads = GetAppSettingsValue(appConfigFileReader,
                                                                         "global.filetransfer.download.maxconcurrent",
                                                                         v => (int?)int.Parse(v),
                                                                         () => (int?)null);

            var fileTransferMaxConcurrentUploads = GetAppSettingsValue(appConfigFileReader,
                                                                       "global.filetransfer.upload.maxconcurrent",
                                                                       v => (int?)int.Parse(v),
                                                                       () => (int?)null);

            var messageMaxLength = GetAppSettingsValue(appConfigFileReader,
                                                       "global.message.maxlength",
                                                       v => (int?)int.Parse(v),
                                                       () => (int?)null);

            var storyMaxLength = GetAppSettingsValue(appConfigFileReader,
                                                     "global.story.maxlength",
                                                     v => (int?)int.Parse(v),
                                                     () => (int?)null);

            // Stored exactly as parsed; no scaling is applied to the number here.
            var fileTransferMaxSize = GetAppSettingsValue(appConfigFileReader,
                                                          "global.filetransfer.upload.maxsize.kb",
                                                          v => (int?)int.Parse(v),
                                                          () => (int?)null);

            // The constructor takes its arguments by position, in an order that differs from the
            // reads above. The logging level comes before the location, and the file-transfer size
            // follows the two concurrency limits.
            var generalConfig = new GeneralConfiguration(logFileLevel,
                                                         logFileLocation,
                                                         globalServiceAdaptorType,
                                                         globalServicePort,
                                                         fileTransferMaxConcurrentDownloads,
                                                         fileTransferMaxConcurrentUploads,
                                                         fileTransferMaxSize,
                                                         messageDisableIm,
                                                         messageCompositionStateEnabled,
                                                         messageMaxLength,
                                                         storyMaxLength);

            return generalConfig;
        }

        /// <summary>
        /// Reads the group chat adaptor section from app settings alone. Text values pass through
        /// unchanged and enums are parsed ignoring case. The SSO thumbprint becomes search criteria
        /// rather than a loaded certificate, so no certificate store is touched here.
        /// </summary>
        private static GroupChatAdaptorConfiguration LoadGroupChatAdaptorConfiguration(IAppConfigFileReader appConfigFileReader)
        {
            // Host text is kept exactly as the reader returns it, with no trimming or empty check.
            var ocsServerHost = GetAppSettingsValue(appConfigFileReader,
                                                    "connector.gcc.ocsserverhost",
                                                    v => v,
                                                    () => null);
            var ocsServerPort = GetAppSettingsValue(appConfigFileReader,
                                                    "connector.gcc.ocsserverport",
                                                    v => (int?)int.Parse(v),
                                                    () => (int?)null);
            // With ignoreCase true, Enum.Parse accepts a member name in any casing. It also
            // accepts a numeric string, even one that matches no defined member.
            var ocsServerVersion = GetAppSettingsValue(appConfigFileReader,
                                                       "connector.gcc.ocsserverversion",
                                                       v => (OcsServerVersion?)Enum.Parse(typeof(OcsServerVersion), v, true),
                                                       () => (OcsServerVersion?)null);
            var sipTransportType = GetAppSettingsValue(appConfigFileReader,
                                                       "connector.gcc.siptransporttype",
                                                       v => (TransportType?)Enum.Parse(typeof(TransportType), v, true),
                                                       () => (TransportType?)null);
            var lookupServerAddress = GetAppSettingsValue(appConfigFileReader,
                                                          "connector.gcc.lookupserveraddress",
                                                          v => v,
                                                          () => null);
            var addInsEnabled = GetAppSettingsValue(appConfigFileReader,
                                                    "connector.gcc.addins.enabled",
                                                    v => (bool?)bool.Parse(v),
                                                    () => (bool?)null);
            // Converted by a parser method group. A missing key yields null; how an empty or
            // malformed value is handled is up to GetDictionary.
            var urlRewriteRules = GetAppSettingsValue(appConfigFileReader,
                                                      "connector.gcc.addins.urlrewriterules",
                                                      ConfigurationValueParser.GetDictionary,
                                                      () => null);
            var sipAuthLdapPath = GetAppSettingsValue(appConfigFileReader,
                                                      "connector.gcc.activedirectory.ldappath",
                                                      v => v,
                                                      () => null);
            var sipAuthSearchResourceForest = GetAppSettingsValue(appConfigFileReader,
                                                                  "connector.gcc.activedirectory.useresourceforest",
                                                                  v => (bool?)bool.Parse(v),
                                                                  () => (bool?)null);
            // Enum.Parse also accepts a comma-separated list of member names for any enum and
            // combines them bitwise, so one setting can name several values.
            var sipAuthProtocol = GetAppSettingsValue(appConfigFileReader,
                                                      "connector.gcc.sipauthenticationprotocols",
                                                      v => (SipAuthenticationProtocol?)Enum.Parse(typeof(SipAuthenticationProtocol), v, true),
                                                      () => (SipAuthenticationProtocol?)null);

            var sipSsoEnabled = GetAppSettingsValue(appConfigFileReader,
                                                    "connector.gcc.sso.enabled",
                                                    v => (bool?)bool.Parse(v),
                                                    () => (bool?)null);

            // Only the thumbprint text is read. It becomes criteria for finding a certificate by
            // thumbprint in the local machine's personal store, and the certificate itself is not
            // looked up here.
            var ssoCertificateSearchCriteria = GetAppSettingsValue(appConfigFileReader,
                                                                   "connector.gcc.sso.cert.thumbprint",
                                                                   v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                                                                   () => (CertificateSearchCriteria)null);
            var listenPort = GetAppSettingsValue(appConfigFileReader,
                                                 "connector.gcc.sso.listenport",
                                                 v => (int?)int.Parse(v),
                                                 () => (int?)null);



            // Positional arguments; when adding a key, keep them aligned with the constructor's
            // parameter order.
            var groupChatAdaptorConfig = new GroupChatAdaptorConfiguration(ocsServerHost,
                                                                           ocsServerPort,
                                                                           ocsServerVersion,
                                                                           sipTransportType,
                                                                           lookupServerAddress,
                                                                           addInsEnabled,
                                                                           urlRewriteRules,
                                                                           sipAuthLdapPath,
                                                                           sipAuthSearchResourceForest,
                                                                           sipAuthProtocol,
                                                                           sipSsoEnabled,
                                                                           ssoCertificateSearchCriteria,
                                                                           listenPort);

            return groupChatAdaptorConfig;
        }

        /// <summary>
        /// Reads the MindAlign adaptor section, again from app settings only. Of its values, only
        /// the token-generating password and the custom preferences connection string are in the
        /// sensitive set and hidden in the success log. Every other value here is logged as read.
        /// </summary>
        private static MindAlignAdaptorConfiguration LoadMindAlignAdaptorConfiguration(IAppConfigFileReader appConfigFileReader)
        {
            var loginServerHost = GetAppSettingsValue(appConfigFileReader,
                                                      "connector.ma.login.loginserverhost",
                                                      v => v,
                                                      () => null);
            
            // Ports are parsed as plain integers with no range check, so '70000' or '-1' passes
            // through.
            var loginServerPort = GetAppSettingsValue(appConfigFileReader,
                                                      "connector.ma.login.loginserverport",
                                                      v => (int?)int.Parse(v),
                                                      () => (int?)null);
            var serverHost = GetAppSettingsValue(appConfigFileReader,
                                                        "connector.ma.serverhost",
                                                        v => v,
                                                        () => null);
            
            var serverPort = GetAppSettingsValue(appConfigFileReader,
                                                        "connector.ma.serverport",
                                                        v => (int?)int.Parse(v),
                                                        () => (int?)null);
            var tomcatHost = GetAppSettingsValue(appConfigFileReader,
                                                        "connector.ma.tomcathost",
                                                        v => v,
                                                        () => null);
                        
            var tomcatPort = GetAppSettingsValue(appConfigFileReader,
                                                        "connector.ma.tomcatport",
                                                        v => (int?)int.Parse(v),
                                                        () => (int?)null);
            var tomcatUseHttps = GetAppSettingsValue(appConfigFileReader,
                                                    "connector.ma.tomcatusehttps",
                                                    v => (bool?)bool.Parse(v),
                                                    () => (bool?)null);

            var ssoUseWebService = GetAppSettingsValue(appConfigFileReader,
                                                       "connector.ma.login.usewebservice",
                                                       v => (bool?)bool.Parse(v),
                                                       () => (bool?)null);
            
            var domain = GetAppSettingsValue(appConfigFileReader,
                                                       "connector.ma.domain",
                                                       v => v,
                                                       () => null);

            var tokenLifeTimeMinutes = GetAppSettingsValue(appConfigFileReader,
                                                       "connector.ma.tokenlifetime.minutes",
                                                       v => (int?)int.Parse(v),
                                                       () => (int?)null);

            var ssoTokenGeneratingUserName = GetAppSettingsValue(appConfigFileReader,
                                                       "connector.ma.sso.tokengeneratingusername",
                                                       v => v,
                                                       () => null);

            // Passed to the section exactly as read; only the log output is masked.
            var ssoTokenGeneratingPassword = GetAppSettingsValue(appConfigFileReader,
                                                       "connector.ma.sso.tokengeneratingpassword",
                                                       v => v,
                                                       () => null);

            var issuer = GetAppSettingsValue(appConfigFileReader,
                                                       "connector.ma.sso.issuer",
                                                       v => v,
                                                       () => null);

            var ssoServerPrivateKeyPath = GetAppSettingsValue(appConfigFileReader,
                                                       "connector.ma.sso.serverprivatekey",
                                                       v => v,
                                                       () => null);

            var customPreferencesDatabaseConnectionString = GetAppSettingsValue(appConfigFileReader,
                                                       "connector.ma.custompreferencesdatabaseconnectionstring",
                                                       v => v,
                                                       () => null);

            // Fifteen positional arguments, in the same order as the reads above.
            var mindAlignAdaptorConfig = new MindAlignAdaptorConfiguration(loginServerHost,
                                                                           loginServerPort,
                                                                           serverHost,
                                                                           serverPort,
                                                                           tomcatHost,
                                                                           tomcatPort,
                                                                           tomcatUseHttps,
                                                                           ssoUseWebService,
                                                                           domain,
                                                                           tokenLifeTimeMinutes,
                                                                           ssoTokenGeneratingUserName,
                                                                           ssoTokenGeneratingPassword,
                                                                           issuer,
                                                                           ssoServerPrivateKeyPath,
                                                                           customPreferencesDatabaseConnectionString);

            return mindAlignAdaptorConfig;
        }

        /// <summary>
        /// Reads the mobile chat section from app settings. Besides plain text, integers and
        /// booleans, it builds two thumbprint-based certificate criteria and a list of platforms
        /// parsed from a single setting.
        /// </summary>
        private static MobileChatFeatureConfiguration LoadMobileChatFeatureConfiguration(IAppConfigFileReader appConfigFileReader)
        {
            var hostname = GetAppSettingsValue(appConfigFileReader,
                                               "mobile.hostname",
                                               v => v,
                                               () => null);
            var serverSocketPort = GetAppSettingsValue(appConfigFileReader,
                                                         "mobile.socketserverport",
                                                         v => (int?)int.Parse(v),
                                                         () => (int?)null);
            
            var proxyChallengeResponseUrl = GetAppSettingsValue(appConfigFileReader,
                                                         "mobile.proxy.challengeresponseurl",
                                                         v => v,
                                                         () => null);
            var proxyFileServerUrl = GetAppSettingsValue(appConfigFileReader,
                                                         "mobile.proxy.fileserverbaseurl",
                                                         v => v,
                                                         () => null);
            
            var serverWebServicePort = GetAppSettingsValue(appConfigFileReader,
                                                         "mobile.webservice.port",
                                                         v => (int?)int.Parse(v),
                                                         () => (int?)null);

            var serverFileServerPort = GetAppSettingsValue(appConfigFileReader,
                                                         "mobile.fileserver.port",
                                                         v => (int?)int.Parse(v),
                                                         () => (int?)null);
            var serverSecurityEnabled = GetAppSettingsValue(appConfigFileReader,
                                                            "mobile.security.enabled",
                                                            v => (bool?)bool.Parse(v),
                                                            () => (bool?)null);

            // Uses the same local machine personal store criteria as the push notification
            // certificate below, each built from its own thumbprint key.
            var securityCertificateSearchCriteria = GetAppSettingsValue(appConfigFileReader,
                                                                        "mobile.security.certificatethumbprint",
                                                                        v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                                                                        () => (CertificateSearchCriteria)null);

            var mds = GetAppSettingsValue(appConfigFileReader,
                                          "mobile.mds",
                                          v => v,
                                          () => null);

            var mobileChatPushPort = GetAppSettingsValue(appConfigFileReader,
                                                         "mobile.push.port",
                                                         v => (int?)int.Parse(v),
                                                         () => (int?)null);


            var ldapPath = GetAppSettingsValue(appConfigFileReader,
                                               "mobile.ldappath",
                                               v => v,
                                               () => null);

            // Splits the setting with GetCollection, parses each entry as a platform ignoring
            // case, and calls ToList so the parsing runs now, inside this read's try. Without
            // ToList, parsing would wait until the list is enumerated, after the streams are
            // disposed. A single entry that Enum.Parse rejects fails the whole read rather than
            // being skipped. A missing key gives a null list, not an empty one.
            var platforms = GetAppSettingsValue(appConfigFileReader,
                                                "mobile.platforms",
                                                v => ConfigurationValueParser.GetCollection(v).Select(p => (MobileChatPlatformIdentifier)Enum.Parse(typeof(MobileChatPlatformIdentifier), p, true)).ToList(),
                                                () => null);


            var applePushNotificationCertificateSearchCriteria = GetAppSettingsValue(appConfigFileReader,
                                                                                      "mobile.apns.certificatethumbprint",
                                                                                      v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                                                                                      () => (CertificateSearchCriteria)null);
            var applePushNotificationHostname = GetAppSettingsValue(appConfigFileReader,
                                                                    "mobile.apns.hostname",
                                                                    v => v,
                                                                    () => null);
          
            var applePushNotificationPort = GetAppSettingsValue(appConfigFileReader,
                                                                    "mobile.apns.port",
                                                                    v => (int?)int.Parse(v),
                                                                    () => (int?)null);
            

            // Fifteen positional arguments, in the same order as the reads above.
            var mobileChatFeatureConfig = new MobileChatFeatureConfiguration(hostname,
                                                                             serverSocketPort,
                                                                             proxyChallengeResponseUrl,
                                                                             proxyFileServerUrl,
                                                                             serverWebServicePort,
                                                                             serverFileServerPort,
                                                                             serverSecurityEnabled,
                                                                             securityCertificateSearchCriteria,
                                                                             mds,
                                                                             mobileChatPushPort,
                                                                             ldapPath,
                                                                             platforms,
                                                                             applePushNotificationCertificateSearchCriteria,
                                                                             applePushNotificationHostname,
                                                                             applePushNotificationPort);

            return mobileChatFeatureConfig;
        }

        /// <summary>
        /// Builds the SharePoint section from three values: one port, the certificate of the
        /// behavior named gcwaSharePointApiServiceBehavior in the WCF behaviors file, and the
        /// global authorized-host list.
        /// </summary>
        private static SharePointFeatureConfiguration LoadSharePointFeatureConfiguration(IAppConfigFileReader appConfigFileReader,
                                                                                          IWcfBehaviorsConfigFileReader wcfBehaviorsConfigFileReader)
        {

            var servicePort = GetAppSettingsValue(appConfigFileReader,
                                                  "global.service.gcwasharepointapi.port",
                                                  v => (int?)int.Parse(v),
                                                  () => (int?)null);

            // A missing behavior certificate yields null, and the section is still built.
            var certificateSearchCriteria = GetCertificateFromWcfBehaviors(wcfBehaviorsConfigFileReader, "gcwaSharePointApiServiceBehavior");

            // Read from a global key but stored in this section. GetCollection splits the raw
            // text, and a missing key gives null rather than an empty collection.
            var serviceAuthorizedHosts = GetAppSettingsValue(appConfigFileReader,
                                                             "global.authentication.authorizedhosts",
                                                             ConfigurationValueParser.GetCollection,
                                                             () => null);


            var sharePointFeatureConfig = new SharePointFeatureConfiguration(servicePort,
                                                                             certificateSearchCriteria,
                                                                             serviceAuthorizedHosts);
            return sharePointFeatureConfig;
        }

        /// <summary>
        /// Builds the largest section, with twenty-three values: twenty-two from app settings plus
        /// the certificate of the behavior named httpsServiceBehavior.
        /// </summary>
        private static WebClientFeatureConfiguration LoadWebClientFeatureConfiguration(IAppConfigFileReader appConfigFileReader,
                                                                                       IWcfBehaviorsConfigFileReader wcfBehaviorsConfigFileReader)
        {
            var groupSizePresenceThreashold = GetAppSettingsValue(appConfigFileReader,
                                                                  "gcwa.groupsizepresencethreshhold",
                                                                  v => (int?)int.Parse(v),
                                                                  () => (int?)null);
            var exampleUsername = GetAppSettingsValue(appConfigFileReader,
                                                      "gcwa.exampleusername",
                                                      v => v,
                                                      () => null);
            // Web client values mix global and gcwa key prefixes. The prefix only selects the key
            // and has no bearing on which section receives the value.
            var autoSaveSettingsSeconds = GetAppSettingsValue(appConfigFileReader,
                                                              "gcwa.saveprefsinterval.seconds",
                                                              v => (int?)int.Parse(v),
                                                              () => (int?)null);
            var longPollSessionTime = GetAppSettingsValue(appConfigFileReader,
                                                          "global.session.longpoll.seconds",
                                                          v => (int?)int.Parse(v),
                                                          () => (int?)null);
            var defaultUsername = GetAppSettingsValue(appConfigFileReader,
                                                      "gcwa.defaultusername",
                                                      v => v,
                                                      () => null);
            var defaultEmail = GetAppSettingsValue(appConfigFileReader,
                                                   "gcwa.defaultemail",
                                                   v => v,
                                                   () => null);
            var showSipUsernameField = GetAppSettingsValue(appConfigFileReader,
                                                           "gcwa.showsipfield",
                                                           v => (bool?)bool.Parse(v),
                                                           () => (bool?)null);
            var enableSso = GetAppSettingsValue(appConfigFileReader,
                                                "gcwa.usesso",
                                                v => (bool?)bool.Parse(v),
                                                () => (bool?)null);

            var helpUrl = GetAppSettingsValue(appConfigFileReader,
                                              "gcwa.helpurl",
                                              v => v,
                                              () => null);
            var homeUrl = GetAppSettingsValue(appConfigFileReader,
                                              "gcwa.homeurl",
                                              v => v,
                                              () => null);
            var productName = GetAppSettingsValue(appConfigFileReader,
                                                  "gcwa.productname",
                                                  v => v,
                                                  () => null);
            var platformName = GetAppSettingsValue(appConfigFileReader,
                                                   "gcwa.platformname",
                                                   v => v,
                                                   () => null);
            var webServiceHttps = GetAppSettingsValue(appConfigFileReader,
                                                      "global.service.privateapi.https",
                                                      v => (bool?)bool.Parse(v),
                                                      () => (bool?)null);
            var webServicePort = GetAppSettingsValue(appConfigFileReader,
                                                     "global.service.privateapi.port",
                                                     v => (int?)int.Parse(v),
                                                     () => (int?)null);

            // The certificate comes from the WCF behaviors file rather than from app settings,
            // even though the https flag and port just above are app settings.
            var webServiceCertificateSearchCriteria = GetCertificateFromWcfBehaviors(wcfBehaviorsConfigFileReader, "httpsServiceBehavior");

            var enableThreading = GetAppSettingsValue(appConfigFileReader,
                                                      "gcwa.enablethreading",
                                                      v => (bool?)bool.Parse(v),
                                                      () => (bool?)null);

            var showProfilePictures = GetAppSettingsValue(appConfigFileReader,
                                                          "gcwa.enableprofilepictures",
                                                          v => (bool?)bool.Parse(v),
                                                          () => (bool?)null);

            var showWebClientVersionOptions = GetAppSettingsValue(appConfigFileReader,
                                                                  "gcwa.enableversionswitching",
                                                                  v => (bool?)bool.Parse(v),
                                                                  () => (bool?)null);

            var clientSessionTimeout = GetAppSettingsValue(appConfigFileReader,
                                                           "global.session.timeout.seconds",
                                                           v => (int?)int.Parse(v),
                                                           () => (int?)null);

            var welcomeMessageText = GetAppSettingsValue(appConfigFileReader,
                                                         "gcwa.welcomemessagetext",
                                                         v => v,
                                                         () => null);
            var welcomeMessageLink = GetAppSettingsValue(appConfigFileReader,
                                                         "gcwa.welcomemessagelink",
                                                         v => v,
                                                         () => null);

            // Unlike the other enum reads, this Enum.Parse passes ignoreCase false. The theme text
            // must match a member name's casing exactly, and any other casing throws and fails the
            // read.
            var theme = GetAppSettingsValue(appConfigFileReader,
                                            "gcwa.theme",
                                            v => (WebClientTheme?)Enum.Parse(typeof(WebClientTheme), v, false),
                                            () => (WebClientTheme?)null);

            // Parsed by a dedicated parser rather than Enum.Parse; the nullable cast keeps a
            // missing key as null.
            var defaultFile = GetAppSettingsValue(appConfigFileReader,
                                            "global.service.privateapi.fileserver.defaultfile",
                                            v => (WebClientView?)ConfigurationValueParser.GetWebClientView(v),
                                            () => (WebClientView?)null);

            // Twenty-three positional arguments, in the same order as the reads above, with the
            // behavior certificate between the port and the threading flag.
            var webClientFeatureConfig = new WebClientFeatureConfiguration(groupSizePresenceThreashold,
                                                                           exampleUsername,
                                                                           autoSaveSettingsSeconds,
                                                                           longPollSessionTime,
                                                                           defaultUsername,
                                                                           defaultEmail,
                                                                           showSipUsernameField,
                                                                           enableSso,
                                                                           helpUrl,
                                                                           homeUrl,
                                                                           productName,
                                                                           platformName,
                                                                           webServiceHttps,
                                                                           webServicePort,
                                                                           webServiceCertificateSearchCriteria,
                                                                           enableThreading,
                                                                           showProfilePictures,
                                                                           showWebClientVersionOptions,
                                                                           clientSessionTimeout,
                                                                           welcomeMessageText,
                                                                           welcomeMessageLink,
                                                                           theme,
                                                                           defaultFile);
            return webClientFeatureConfig;
        }

        /// <summary>
        /// The superuser key below feeds the value named superUser. Both it and the encryption key
        /// are in SensitiveAppSettingsKeys, so they stay hidden in logs.
        /// </summary>
        private static FoundationApiFeatureConfiguration LoadFoundationApiFeatureConfiguration(IAppConfigFileReader appConfigFileReader,
                                                                                               IWcfBehaviorsConfigFileReader wcfBehaviorsConfigFileReader)
        {
            var superUser = GetAppSettingsValue(appConfigFileReader,
                                                "foundationapi.superuser",
                                                v => v,
                                                () => null);

            // Parsed ignoring case. The nullable cast makes a missing mode null rather than the
            // enum's zero value.
            var authenticationMethod = GetAppSettingsValue(appConfigFileReader,
                                                           "foundationapi.service.authenticationmode",
                                                           v => (FoundationApiAuthenticationMethod?)Enum.Parse(typeof (FoundationApiAuthenticationMethod), v, true),
                                                           () => (FoundationApiAuthenticationMethod?)null);
            var servicePort = GetAppSettingsValue(appConfigFileReader,
                                                  "foundationapi.service.port",
                                                  v => (int?)int.Parse(v),
                                                  () => (int?)null);

            // The certificate criteria come from the behavior named
            // httpsFoundationApiServiceBehavior, while the https flag below is an app setting.
            // Either one may be null independently of the other.
            var certificateSearchCriteria = GetCertificateFromWcfBehaviors(wcfBehaviorsConfigFileReader, "httpsFoundationApiServiceBehavior");

            var serviceHttps = GetAppSettingsValue(appConfigFileReader,
                                                   "foundationapi.service.https",
                                                   v => (bool?)bool.Parse(v),
                                                   () => (bool?)null);

            var encryptionKey = GetAppSettingsValue(appConfigFileReader,
                                                    "foundationapi.authentication.encryptionkey",
                                                    v => v,
                                                    () => null);

            // Positional arguments, in the same order as the reads above.
            var foundationApiFeatureConfig = new FoundationApiFeatureConfiguration(superUser,
                                                                                   authenticationMethod,
                                                                                   servicePort,
                                                                                   certificateSearchCriteria,
                                                                                   serviceHttps,
                                                                                   encryptionKey);

            return foundationApiFeatureConfig;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Checks the five required files in a fixed order: app config, WCF services, WCF
        /// behaviors, WCF bindings, logging. It stops at the first missing one, so a rejection
        /// names only that file even when several are absent. No file is opened; existence is
        /// tested only through the environment.
        /// </summary>
        private ReadableStatus CanRead(IConfigurationEnvironment environment)
        {
            if (!ConfigFileExists(AppConfigFilePath, environment))
            {
                // The message shows the path expanded with Path.GetFullPath, while the existence
                // test used the combined path as built.
                var message = string.Format("Determined that environment cannot be read for " +
                                            "version 'pre-2.6' as no configuration file exists at '{0}'.",
                                            Path.GetFullPath(GetConfigFilePath(AppConfigFilePath)));
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, message));
            }
            
            if (!ConfigFileExists(WcfServicesConfigFilePath, environment))
            {
                var message = string.Format("Determined that environment cannot be read for " +
                                            "version 'pre-2.6' as no configuration file exists at '{0}'.",
                                            Path.GetFullPath(GetConfigFilePath(WcfServicesConfigFilePath)));
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, message));
            }

            if (!ConfigFileExists(WcfBehaviorsConfigFilePath, environment))
            {
                var message = string.Format("Determined that environment cannot be read for " +
                                            "version 'pre-2.6' as no configuration file exists at '{0}'.",
                                            Path.GetFullPath(GetConfigFilePath(WcfBehaviorsConfigFilePath)));
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, message));
            }

            if (!ConfigFileExists(WcfBindingsConfigFilePath, environment))
            {
                var message = string.Format("Determined that environment cannot be read for " +
                                            "version 'pre-2.6' as no configuration file exists at '{0}'.",
                                            Path.GetFullPath(GetConfigFilePath(WcfBindingsConfigFilePath)));
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, message));
            }

            if (!ConfigFileExists(LoggingConfigFilePath, environment))
            {
                var message = string.Format("Determined that environment cannot be read for " +
                                         "version 'pre-2.6' as no configuration file exists at '{0}'.",
                                         Path.GetFullPath(GetConfigFilePath(LoggingConfigFilePath)));
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, message));
            }
            
            // Returned only when all five checks pass, and it is the same shared instance every
            // time.
            return SuccessfulReadableState;
        }

        /// <summary>
        /// Resolves the relative path against the installation directory and asks the environment,
        /// rather than calling the file system itself, whether the file exists.
        /// </summary>
        private bool ConfigFileExists(string configFileRelativePath, IConfigurationEnvironment fcfConfigurationEnvironment)
        {
            var configFileLocation = GetConfigFilePath(configFileRelativePath);
            return fcfConfigurationEnvironment.FileExists(configFileLocation);
        }

        /// <summary>
        /// Path.Combine joins the directory and the relative path, adding a separator when the
        /// directory does not end with one. The forward slashes in the Config paths are kept as
        /// written, so a directory 'D' gives 'D', a separator, then 'Config/log.config'.
        /// </summary>
        private string GetConfigFilePath(string configFileRelativePath)
        {
            return Path.Combine(hostInstallationDirectory, configFileRelativePath);
        }
        #endregion
    }
}

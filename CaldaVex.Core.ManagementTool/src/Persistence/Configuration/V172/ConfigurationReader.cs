/*
 * Builds a ConfigurationBundle for configuration version 17.2 from the key/value settings in a
 * staging configuration file, and decides first whether a given environment can be read at all.
 * Both public entry points run the private readability check first. That check looks for the
 * staging file and, outside Default mode, opens it and compares its version string with 17.2.
 * ReadAsync then opens the file once, passes the stream to a reader made by the factory, and runs
 * six section loaders in turn. Each loader pulls named keys through one shared helper. The helper
 * converts the raw text, turns conversion failures into BadFormat errors and, outside Default
 * mode, substitutes a fixed default for a missing key. The read mode and file path are set at
 * construction, so one instance always applies the same policy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V172.Model;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V172;

/// <summary>
/// Reads the configuration at version 17.2.
/// </summary>
internal sealed class ConfigurationReader : IReader<IConfigurationEnvironment, ConfigurationBundle>
{
    // ReSharper disable once InconsistentNaming
    private const string OperationName = "Read configuration v17.2";

    #region Fields
    /// <summary>
    /// Shared by every instance and attached to each status, rejection and read result this reader
    /// produces. Static field initializers run in textual order, so this field must stay above
    /// SuccessfulReadableState, which is built from it; if the two were swapped, the status would
    /// be built from a null description.
    /// </summary>
    private static readonly IReadOperationDescription ReadOperationDescription = new ReadOperationDescription(OperationName);

    /// <summary>
    /// A single status instance that every successful readability check returns, in either read
    /// mode, instead of allocating a new one per call.
    /// </summary>
    private static readonly ReadableStatus SuccessfulReadableState = new ReadableStatus(ReadOperationDescription);
    /// <summary>
    /// Creates the staging file reader from an opened stream. It is used both in the readability
    /// check and in the actual read, so in non-Default mode the file is opened and handed to the
    /// factory twice per ReadAsync call.
    /// </summary>
    private readonly IConfigFileReaderFactory configFileReaderFactory;
    /// <summary>
    /// Selects how strict the reader is. In Default mode, readability only requires the file to
    /// exist, and any missing key fails the read. In any other mode, the version string must equal
    /// 17.2, and missing keys fall back to per-key defaults.
    /// </summary>
    private readonly ConfigurationReadMode configurationReadMode;
    /// <summary>
    /// Passed unchanged to the environment for the existence check and for opening the file, so a
    /// relative path is interpreted however the environment resolves it.
    /// </summary>
    private readonly string stagingConfigFilePath;
    #endregion // Fields

    #region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="ConfigurationReader"/> class.
    /// </summary>
    /// <param name="configFileReaderFactory">The configuration file reader factory.</param>
    /// <param name="configurationReadMode">The configuration reader mode.</param>
    /// <param name="stagingConfigFilePath">The absolute or relative file path to the staging configuration file; defaults to "staging.config".</param>
    public ConfigurationReader(IConfigFileReaderFactory configFileReaderFactory, ConfigurationReadMode configurationReadMode, string stagingConfigFilePath)
    {
        // The constructor stores its arguments without validation. A null factory or path only
        // fails later, when CanRead or ReadAsync first uses it.
        this.configFileReaderFactory = configFileReaderFactory;
        // The mode is captured once here. Changing policy requires a new instance, because both
        // CanRead and GetSettingsValue branch on this value on every call.
        this.configurationReadMode = configurationReadMode;
        // The two-argument constructor forwards the relative name "staging.config" here, so by
        // default the file is looked up relative to whatever base the environment uses.
        this.stagingConfigFilePath = stagingConfigFilePath;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ConfigurationReader"/> class.
    /// </summary>
    /// <param name="configFileReaderFactory">The configuration file reader factory.</param>
    /// <param name="configurationReadMode">The configuration reader mode.</param>
    public ConfigurationReader(IConfigFileReaderFactory configFileReaderFactory, ConfigurationReadMode configurationReadMode)
        : this(configFileReaderFactory, configurationReadMode, "staging.config")
    {
    }
    #endregion

    #region Methods
    /// <inheritdoc />
    public Task<ReadableStatus> IsReadableAsync(IConfigurationEnvironment environment)
    {
        // CanRead runs synchronously and the result is wrapped in a completed task. Because the
        // method is not async, an exception from CanRead (for example one not of the caught
        // DataReadException type while opening the file) is thrown directly to the caller rather
        // than stored in the returned task.
        return Task.FromResult(CanRead(environment));
    }

    /// <inheritdoc />
    public Task<ReadResult<ConfigurationBundle>> ReadAsync(IConfigurationEnvironment environment)
    {
        // The same check that IsReadableAsync exposes runs again here, so callers that skip
        // IsReadableAsync still cannot read an unsuitable environment. It sits outside the try
        // block, so its own exceptions are not wrapped as BadFormat.
        var readableState = CanRead(environment);
        // A rejected environment is treated as a caller error rather than a data error. The
        // ArgumentException is thrown before the try, so it reaches the caller unchanged and is
        // not converted to DataReadException.
        if (!readableState.IsReadable)
        {
            // RejectedOperations are joined with commas and no spaces. With the single rejection
            // CanRead creates, the message contains just that one entry's text.
            var message = $"The environment cannot be read by this reader due to '{string.Join(",", readableState.RejectedOperations)}'";
            // Because the method is not async, this exception is thrown synchronously from
            // ReadAsync itself rather than surfacing when the returned task is awaited.
            throw new ArgumentException(message);
        }

        // Everything inside this try that fails with an exception other than DataReadException
        // ends up as a DataReadException with reason BadFormat; see the two catch clauses below.
        try
        {
            // Path.GetFullPath resolves the path against the process's current directory for
            // logging only. The file itself is opened through the environment on the next lines,
            // which may resolve the same relative path differently.
            Logger.Verbose("Reading version '{0}' configuration from file at '{1}'.", "17.2", Path.GetFullPath(stagingConfigFilePath));
            IStagingConfigFileReader stagingConfigFileReader;
            // The stream is disposed as soon as the factory returns. All the setting lookups below
            // therefore work from whatever the staging reader took from the stream during
            // construction.
            using (var stagingConfigFile = environment.OpenFileForReading(stagingConfigFilePath))
            {
                // In non-Default mode, this is the second time the file is opened and parsed for
                // one ReadAsync call; CanRead did the first to check the version. The file could
                // change between the two opens.
                stagingConfigFileReader = this.configFileReaderFactory.GetStagingConfigFileReader(stagingConfigFile);
            }

            // Sections are loaded one after another, and each GetSettingsValue call can throw. The
            // first bad or missing key aborts the whole read, and the sections after it are never
            // loaded.
            var generalConfiguration = LoadGeneralConfiguration(stagingConfigFileReader);
            // The load order differs from the argument order of the ConfigurationBundle
            // constructor below, where the foundation API section comes first. Reordering these
            // lines changes only which failure is reported first, not the result.
            var foundationApiFeatureConfiguration = LoadFoundationApiFeatureConfiguration(stagingConfigFileReader);
            // Loads the UCMA connector section, the longest one at 28 keys, including the inverted
            // security flag.
            var ucmaAdaptorConfiguration = LoadUcmaAdaptorConfiguration(stagingConfigFileReader);
            // Loads the mobile chat section. Its three policy keys are the only ones in this
            // section whose default is not null.
            var mobileChatFeatureConfiguration = LoadMobileChatFeatureConfiguration(stagingConfigFileReader);
            // Loaded before the add-ins section, although add-ins keys sit under the global prefix
            // with the general keys.
            var webClientFeatureConfiguration = LoadWebClientFeatureConfiguration(stagingConfigFileReader);
            // Last section read. A failure here discards every section already loaded, because
            // nothing is returned until all six succeed.
            var addInsConfiguration = LoadAddInsConfiguration(stagingConfigFileReader);

            // Return result
            return Task.FromResult(
                new ReadResult<ConfigurationBundle>(
                    new ConfigurationBundle(
                        foundationApiFeatureConfiguration,
                        generalConfiguration,
                        ucmaAdaptorConfiguration,
                        mobileChatFeatureConfiguration,
                        webClientFeatureConfiguration,
                        addInsConfiguration),
                    ReadOperationDescription));
        }
        catch (DataReadException<ReadConfigurationFailureReason>)
        {
            // Errors that are already DataReadException keep their original failure reason. This
            // covers MissingData in Default mode and BadFormat raised by GetSettingsValue, which
            // would otherwise be rewrapped by the general catch below.
            throw;
        }
        catch (Exception ex)
        {
            // Any other failure, such as an IO error from opening the file or an exception from
            // the factory, is reported as BadFormat with the original as inner exception. Callers
            // cannot tell a malformed file from an unreadable one by the reason alone.
            throw new DataReadException<ReadConfigurationFailureReason>(
                "Encountered an error when trying to read configuration. See the inner exception for details.",
                ex,
                ReadConfigurationFailureReason.BadFormat);
        }
    }

    /// <inheritdoc />
    public override string ToString()
    {
        // Returns a fixed text naming the version. It is the same for every instance, whatever
        // read mode or staging path it was built with.
        return "[Configuration Reader: Version='17.2']";
    }

    /// <summary>
    /// Builds a ReadableStatus either holding a single rejection or being the shared success
    /// instance. The checks run from cheapest to most expensive: file existence, then mode, then
    /// opening and reading the version.
    /// </summary>
    private ReadableStatus CanRead(IConfigurationEnvironment environment)
    {
        // Existence is checked in every mode, so even Default mode rejects an environment without
        // the staging file instead of letting ReadAsync fail on open.
        if (!environment.FileExists(this.stagingConfigFilePath))
        {
            // The rejection reason shows the path as resolved by PathResolver.TryGetAbsolutePath,
            // which can differ from the full path that ReadAsync logs via Path.GetFullPath.
            var reason = $"Determined that environment cannot be read as no staging configuration file exists at '{PathResolver.TryGetAbsolutePath(this.stagingConfigFilePath)}'.";
            // A plain rejection carries only a reason string, unlike the rejection built further
            // down, which also carries the exception that caused it.
            return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
        }

        // Default mode accepts any existing file without opening it or checking its version. A
        // file of another version then passes this check, and any mismatch shows up only when
        // ReadAsync looks up keys.
        if (configurationReadMode == ConfigurationReadMode.Default)
        {
            // Returning early here means the factory is never invoked during the readability check
            // in Default mode.
            return SuccessfulReadableState;
        }

        // Declared outside the try so the version check after the catch can use it. The catch
        // always returns, so the variable is definitely assigned once control reaches the version
        // check.
        IStagingConfigFileReader stagingConfigFileReader;
        try
        {
            // The stream is disposed before GetVersion is called, as in ReadAsync, so the version
            // must be available from the reader after construction.
            using (var stagingConfigFile = environment.OpenFileForReading(this.stagingConfigFilePath))
            {
                // The factory may throw DataReadException for content it cannot parse. Other
                // exception types from opening or parsing are not caught here and escape to the
                // caller of CanRead.
                stagingConfigFileReader = this.configFileReaderFactory.GetStagingConfigFileReader(stagingConfigFile);
            }
        }
        catch (DataReadException<ReadConfigurationFailureReason> ex)
        {
            // Only DataReadException is turned into a rejection. Its failure reason is not
            // inspected, so every DataReadException reason rejects the environment the same way.
            var reason = $"Determined that environment cannot be read as the configuration file at '{PathResolver.TryGetAbsolutePath(this.stagingConfigFilePath)}' cannot be opened.";
            // The rejection keeps the caught exception, so a caller inspecting the status can see
            // why opening or parsing failed, not just that it did.
            return new ReadableStatus(new ReadOperationRejectionWithError(ReadOperationDescription, reason, ex));
        }

        // The version is whatever text the staging reader reports. It may be null or empty, which
        // the message below accounts for.
        var stagingVersion = stagingConfigFileReader.GetVersion();
        // The comparison is ordinal and exact. For example, "17.2" passes, while "17.2.0", " 17.2"
        // and "17.20" are all rejected, because no trimming or numeric comparison happens.
        if (!string.Equals(stagingVersion, "17.2", StringComparison.Ordinal))
        {
            // A null or empty version is shown as "<empty>" in the reason, so the message never
            // contains an empty pair of quotes.
            var reason = $"Determined that environment cannot be read as the staging file configuration version '{(string.IsNullOrEmpty(stagingVersion) ? "<empty>" : stagingVersion)}' does not match '17.2'.";
            // A version mismatch is a plain rejection without an exception, since the file was
            // opened and parsed successfully.
            return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
        }

        // The message logs the expected version constant, which at this point equals the version
        // read from the file.
        Logger.Verbose("Determined that environment can be read as the staging file configuration version '{0}' matches as the correct version.", "17.2");
        // Same shared success instance as in Default mode, so callers cannot tell from the status
        // which path granted readability.
        return SuccessfulReadableState;
    }

    /// <summary>
    /// Reads one key and converts it in two separate guarded stages, so lookup failures and
    /// conversion failures are handled differently. Example in non-Default mode: a missing
    /// "mobile.policies.copypastedisabled" yields true from defaultFunc, while a present value
    /// "yes" makes bool.Parse throw FormatException, which is rethrown as BadFormat. In Default
    /// mode the missing key's MissingData exception propagates instead.
    /// </summary>
    private T GetSettingsValue<T>(
        IStagingConfigFileReader stagingConfigFileReader,
        string settingsKey,
        Func<string, T> conversionFunc,
        Func<T> defaultFunc)
    {
        // Declared outside the first try so that the conversion stage and its error message can
        // use the raw text after the lookup succeeds.
        string rawValue;
        try
        {
            // Only DataReadException from the lookup is handled below. Any other exception type
            // leaves this method unchanged, and ReadAsync later wraps it as BadFormat.
            rawValue = stagingConfigFileReader.GetSettingValue(settingsKey);
        }
        catch (DataReadException<ReadConfigurationFailureReason> ex)
        {
            // Defaults apply only when both conditions hold: the mode is not Default and the
            // reason is MissingData. Every other reason rethrows in any mode, and in Default mode
            // even a missing key rethrows.
            if (this.configurationReadMode == ConfigurationReadMode.Default || ex.FailureReason != ReadConfigurationFailureReason.MissingData)
            {
                // A bare throw keeps the original exception and stack trace, and ReadAsync's first
                // catch passes it on with its reason intact.
                throw;
            }

            // Return default value
            var defaultValue = defaultFunc.Invoke();
            // Logged at Error level even though the read continues, so that a fallback shows up in
            // logs. A null default is written as "<null>" to keep the placeholder filled.
            Logger.Error("Failed to read configuration key '{0}' from settings as it is missing. Loading default value '{1}'.", settingsKey, defaultValue == null ? "<null>" : defaultValue.ToString());
            // The default is returned without passing through conversionFunc, so defaultFunc must
            // already produce a value of type T.
            return defaultValue;
        }

        try
        {
            // Conversion exceptions of any type are caught below. The converters in this class
            // throw for null, malformed or out-of-range text, for example int.Parse on
            // "3000000000" throws OverflowException.
            var value = conversionFunc.Invoke(rawValue);
            // Only the key is logged at Verbose level, so values such as encryption keys, tokens
            // and connection strings stay out of the log.
            Logger.Verbose("Loaded configuration key '{0}' from settings.", settingsKey);
            // A converter may return null, for example the identity converter given a null raw
            // value. That null is returned as a valid value, with no default applied.
            return value;
        }
        catch (Exception ex)
        {
            // Every conversion failure is reported as BadFormat with the raw value and key in the
            // message and the original exception as inner exception. ReadAsync passes this through
            // unchanged.
            throw new DataReadException<ReadConfigurationFailureReason>(
                $"Failed to parse value '{rawValue}' for configuration key '{settingsKey}' from settings. See inner exception for details.",
                ex,
                ReadConfigurationFailureReason.BadFormat);
        }
    }

    /// <summary>
    /// Loads the six foundation API keys listed below, converting each by its type: strings
    /// verbatim, an enum case-insensitively, a port through int.Parse, HTTPS through bool.Parse,
    /// and the thumbprint into certificate search criteria. Every default is null, so outside
    /// Default mode a missing key leaves that property null.
    /// </summary>
    private FoundationApiFeatureConfiguration LoadFoundationApiFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
    {
        // foundationapi.superuser
        // foundationapi.service.authenticationmode
        // foundationapi.service.port
        // foundationapi.service.certificate.thumbprint
        // foundationapi.service.https
        // foundationapi.authentication.encryptionkey
        //////////////////////////////////////
        #region foundationapi.superuser
        var foundationApiSuperuser = GetSettingsValue<string>(
            stagingConfigFileReader,
            "foundationapi.superuser",
            v => v,
            () => null);
        #endregion // foundationapi.superuser

        #region foundationapi.service.authenticationmode
        // Enum.Parse with ignoreCase true accepts any casing of a member name. It also accepts a
        // numeric string such as "1" and returns that value even when no member defines it.
        var foundationApiAuthenticationMode = GetSettingsValue<FoundationApiAuthenticationMethod?>(
            stagingConfigFileReader,
            "foundationapi.service.authenticationmode",
            v => (FoundationApiAuthenticationMethod)Enum.Parse(typeof(FoundationApiAuthenticationMethod), v, true),
            () => null);
        #endregion // foundationapi.service.authenticationmode

        #region foundationapi.service.port
        // int.Parse uses the current culture and integer style, so surrounding whitespace and a
        // leading sign are allowed. It does not check the port range, so "-5" or "70000" parse
        // successfully.
        var foundationApiPort = GetSettingsValue<int?>(
            stagingConfigFileReader,
            "foundationapi.service.port",
            v => int.Parse(v),
            () => null);
        #endregion // foundationapi.service.port

        #region foundationapi.service.certificate.thumbprint
        // The raw thumbprint becomes search criteria for the LocalMachine "My" store matched by
        // thumbprint. Any exception the CertificateSearchCriteria constructor throws is reported
        // as BadFormat for this key.
        var foundationApiCertificateThumbprint = GetSettingsValue<CertificateSearchCriteria>(
            stagingConfigFileReader,
            "foundationapi.service.certificate.thumbprint",
            v => new CertificateSearchCriteria(v, System.Security.Cryptography.X509Certificates.X509FindType.FindByThumbprint, System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine, System.Security.Cryptography.X509Certificates.StoreName.My),
            () => null);
        #endregion // foundationapi.service.certificate.thumbprint

        #region foundationapi.service.https
        // bool.Parse accepts "true" or "false" in any casing, with surrounding whitespace. Values
        // such as "1" or "yes" throw and become BadFormat.
        var foundationApiHttps = GetSettingsValue<bool?>(
            stagingConfigFileReader,
            "foundationapi.service.https",
            v => bool.Parse(v),
            () => null);
        #endregion // foundationapi.service.https

        #region foundationapi.authentication.encryptionkey
        // Taken verbatim with the identity converter, so the conversion stage cannot fail, and
        // only the key name reaches the Verbose log on success.
        var foundationApiAuthenticationEncryptionKey = GetSettingsValue<string>(
            stagingConfigFileReader,
            "foundationapi.authentication.encryptionkey",
            v => v,
            () => null);
        #endregion // foundationapi.authentication.encryptionkey

        // Arguments are positional and in the same order as they are loaded above.
        var featureConfiguration = new FoundationApiFeatureConfiguration(
            foundationApiSuperuser,
            foundationApiAuthenticationMode,
            foundationApiPort,
            foundationApiCertificateThumbprint,
            foundationApiHttps,
            foundationApiAuthenticationEncryptionKey);

        // Returned to ReadAsync, which places it first in the ConfigurationBundle arguments even
        // though it is loaded second.
        return featureConfiguration;
    }

    /// <summary>
    /// Loads the fifteen general keys listed below: logging, service ports, messaging limits,
    /// file-transfer limits, the license token and HTTP proxy settings. All defaults are null. The
    /// proxy bypass list is the only value turned into a list after conversion, when the
    /// GeneralConfiguration is constructed.
    /// </summary>
    private GeneralConfiguration LoadGeneralConfiguration(IStagingConfigFileReader stagingConfigFileReader)
    {
        // logging.filelocation
        // logging.level
        // global.service.serviceinfo.port
        // global.message.composingstateenabled
        // global.message.disableim
        // global.filetransfer.download.maxconcurrent
        // global.filetransfer.upload.maxconcurrent
        // global.message.maxlength
        // global.story.maxlength
        // global.filetransfer.upload.maxsize.kb
        // global.license.token
        // global.httpproxy.enabled
        // global.httpproxy.usesystemdefault
        // global.httpproxy.proxyaddress
        // global.httpproxy.bypasslist
        //////////////////////////////////////
        #region logging.filelocation
        var loggingFileLocation = GetSettingsValue<string>(
            stagingConfigFileReader,
            "logging.filelocation",
            v => v,
            () => null);
        #endregion // logging.filelocation

        #region logging.level
        // The logging level is parsed case-insensitively, so "verbose" and "Verbose" give the same
        // member, provided LoggingLevel defines it.
        var loggingLevel = GetSettingsValue<LoggingLevel?>(
            stagingConfigFileReader,
            "logging.level",
            v => (LoggingLevel)Enum.Parse(typeof(LoggingLevel), v, true),
            () => null);
        #endregion // logging.level

        #region global.service.serviceinfo.port
        // Parsed with int.Parse, with no range check here. Any 32-bit integer is accepted,
        // including zero and negative values.
        var globalServiceInfoPort = GetSettingsValue<int?>(
            stagingConfigFileReader,
            "global.service.serviceinfo.port",
            v => int.Parse(v),
            () => null);
        #endregion // global.service.serviceinfo.port

        #region global.message.composingstateenabled
        // Nullable so that, outside Default mode, a missing key stays distinct from an explicit
        // false.
        var globalMessageComposingState = GetSettingsValue<bool?>(
            stagingConfigFileReader,
            "global.message.composingstateenabled",
            v => bool.Parse(v),
            () => null);
        #endregion // global.message.composingstateenabled

        #region global.message.disableim
        var globalMessageDisableIm = GetSettingsValue<bool?>(
            stagingConfigFileReader,
            "global.message.disableim",
            v => bool.Parse(v),
            () => null);
        #endregion // global.message.disableim

        #region global.filetransfer.download.maxconcurrent
        // The download and upload concurrency limits are independent keys. A missing one falls
        // back to null without affecting the other.
        var globalFileTransferDownloadMaximumConcurrent = GetSettingsValue<int?>(
            stagingConfigFileReader,
            "global.filetransfer.download.maxconcurrent",
            v => int.Parse(v),
            () => null);
        #endregion // global.filetransfer.download.maxconcurrent

        #region global.filetransfer.upload.maxconcurrent
        var globalFileTransferUploadMaximumConcurrent = GetSettingsValue<int?>(
            stagingConfigFileReader,
            "global.filetransfer.upload.maxconcurrent",
            v => int.Parse(v),
            () => null);
        #endregion // global.filetransfer.upload.maxconcurrent

        #region global.message.maxlength
        // Parsed as a plain integer, with no unit conversion or bounds applied by this reader.
        var globalMessageMaximumLength = GetSettingsValue<int?>(
            stagingConfigFileReader,
            "global.message.maxlength",
            v => int.Parse(v),
            () => null);
        #endregion // global.message.maxlength

        #region global.story.maxlength
        // Same treatment as the message length limit above: plain int.Parse, no bounds.
        var globalStoryMaximumLength = GetSettingsValue<int?>(
            stagingConfigFileReader,
            "global.story.maxlength",
            v => int.Parse(v),
            () => null);
        #endregion // global.story.maxlength

        #region global.filetransfer.upload.maxsize.kb
        // The key name says kilobytes, and the value is passed on as the parsed integer without
        // scaling, so a setting of 1024 reaches the configuration as 1024.
        var globalFileTransferUploadMaximumSize = GetSettingsValue<int?>(
            stagingConfigFileReader,
            "global.filetransfer.upload.maxsize.kb",
            v => int.Parse(v),
            () => null);
        #endregion // global.filetransfer.upload.maxsize.kb

        #region global.license.token
        // Kept verbatim. As with every key, only the key name is logged on success.
        var globalLicenseToken = GetSettingsValue<string>(
            stagingConfigFileReader,
            "global.license.token",
            v => v,
            () => null);
        #endregion // global.license.token

        #region global.httpproxy.enabled
        // The proxy flags and address are read independently. This reader applies no rule linking
        // the enabled flag to the presence of an address.
        var globalHttpProxyEnabled = GetSettingsValue<bool?>(
            stagingConfigFileReader,
            "global.httpproxy.enabled",
            v => bool.Parse(v),
            () => null);
        #endregion // global.httpproxy.enabled

        #region global.httpproxy.usesystemdefault
        // Nullable like the other flags, so a missing key outside Default mode yields null rather
        // than false.
        var globalHttpProxyUseSystemDefault = GetSettingsValue<bool?>(
            stagingConfigFileReader,
            "global.httpproxy.usesystemdefault",
            v => bool.Parse(v),
            () => null);
        #endregion // global.httpproxy.usesystemdefault

        #region global.httpproxy.proxyaddress
        // The proxy address is not validated or parsed as a URI here; the text is kept as written.
        var globalHttpProxyAddress = GetSettingsValue<string>(
            stagingConfigFileReader,
            "global.httpproxy.proxyaddress",
            v => v,
            () => null);
        #endregion // global.httpproxy.proxyaddress

        #region global.httpproxy.bypasslist
        // The method group StagingConfigurationValueParserSerializer.ParseAsCollection is the
        // converter, so any exception it throws for this key is reported as BadFormat.
        var globalHttpProxyBypassList = GetSettingsValue<IEnumerable<string>>(
            stagingConfigFileReader,
            "global.httpproxy.bypasslist",
            StagingConfigurationValueParserSerializer.ParseAsCollection,
            () => null);
        #endregion // global.httpproxy.bypasslist

        // The constructor's argument order differs from the load order above, for example logging
        // level comes before file location. The ?. keeps a null bypass list as null, and otherwise
        // ToList copies the parsed sequence into a list.
        var generalConfiguration = new GeneralConfiguration(loggingLevel,
            loggingFileLocation,
            globalServiceInfoPort,
            globalFileTransferDownloadMaximumConcurrent,
            globalFileTransferUploadMaximumConcurrent,
            globalFileTransferUploadMaximumSize,
            globalMessageDisableIm,
            globalMessageComposingState,
            globalMessageMaximumLength,
            globalStoryMaximumLength,
            globalLicenseToken,
            globalHttpProxyEnabled,
            globalHttpProxyUseSystemDefault,
            globalHttpProxyAddress,
            globalHttpProxyBypassList?.ToList());

        // Loaded first in ReadAsync, so a bad general key stops the read before any other section
        // is touched.
        return generalConfiguration;
    }

    /// <summary>
    /// Loads the 28 UCMA connector keys listed below and builds a UcmaAdaptorConfiguration from
    /// them. Most defaults are null. The default domain falls back to an empty string, and the
    /// security setting is read as a "disabled" flag and inverted before being passed on as
    /// "enabled".
    /// </summary>
    private UcmaAdaptorConfiguration LoadUcmaAdaptorConfiguration(IStagingConfigFileReader stagingConfigFileReader)
    {
        // connector.ucma.autoprovisioning.enabled
        // connector.ucma.autoprovisioning.applicationid
        // connector.ucma.serverversion
        // connector.ucma.servername
        // connector.ucma.serverport
        // connector.ucma.listenport
        // connector.ucma.certificatethumbprint
        // connector.ucma.groupchat.autoprovision
        // connector.ucma.groupchat.lookupserveraddress
        // connector.ucma.activedirectory.autodiscover
        // connector.ucma.activedirectory.forestname
        // connector.ucma.activedirectory.servername
        // connector.ucma.activedirectory.usedefaultport
        // connector.ucma.activedirectory.port
        // connector.ucma.activedirectory.timeoutseconds
        // connector.ucma.activedirectory.usedefaultnamingcontext
        // connector.ucma.activedirectory.namingcontext
        // connector.ucma.activedirectory.searchfilter
        // connector.ucma.activedirectory.defaultdomain
        // connector.ucma.activedirectory.groupmembership.enabled
        // connector.ucma.activedirectory.groupmembership.name
        // connector.ucma.localpreferencesrepository
        // connector.ucma.localserverhostname
        // connector.ucma.groupchat.logging.enabled
        // debug.connector.ucma.enabled
        // debug.connector.ucma.security.disabled
        // debug.connector.ucma.sipauthenticationprotocol
        // connector.ucma.conversationhistory.enabled
        //////////////////////////////////////
        #region connector.ucma.autoprovisioning.enabled
        var ucmaAutoProvisionEnabled = GetSettingsValue<bool?>(
            stagingConfigFileReader,
            "connector.ucma.autoprovisioning.enabled",
            v => bool.Parse(v),
            () => null);
        #endregion // connector.ucma.autoprovisioning.enabled

        #region connector.ucma.autoprovisioning.applicationid
        // The application id is read regardless of the auto-provisioning flag. Each key is fetched
        // independently.
        var ucmaAutoProvisionApplicationId = GetSettingsValue<string>(
            stagingConfigFileReader,
            "connector.ucma.autoprovisioning.applicationid",
            v => v,
            () => null);
        #endregion // connector.ucma.autoprovisioning.applicationid

        #region connector.ucma.serverversion
        // Case-insensitive enum parse, so "lync2013" or "Lync2013" would map to the same member if
        // UcmaServerVersion defines one with that name.
        var ucmaServerVersion = GetSettingsValue<UcmaServerVersion?>(
            stagingConfigFileReader,
            "connector.ucma.serverversion",
            v => (UcmaServerVersion)Enum.Parse(typeof(UcmaServerVersion), v, true),
            () => null);
        #endregion // connector.ucma.serverversion

        #region connector.ucma.servername
        var ucmaServerName = GetSettingsValue<string>(
            stagingConfigFileReader,
            "connector.ucma.servername",
            v => v,
            () => null);
        #endregion // connector.ucma.servername

        #region connector.ucma.serverport
        // The server port and listen port are separate keys, each parsed with int.Parse and
        // defaulting to null when missing outside Default mode.
        var ucmaServerPort = GetSettingsValue<int?>(
            stagingConfigFileReader,
            "connector.ucma.serverport",
            v => int.Parse(v),
            () => null);
        #endregion // connector.ucma.serverport

        #region connector.ucma.listenport
        var ucmaListenPort = GetSettingsValue<int?>(
            stagingConfigFileReader,
            "connector.ucma.listenport",
            v => int.Parse(v),
            () => null);
        #endregion // connector.ucma.listenport

        #region connector.ucma.certificatethumbprint
        // Built the same way as every thumbprint in this reader: LocalMachine store, "My" store
        // name, find by thumbprint.
        var ucmaCertificateThumbprint = GetSettingsValue<CertificateSearchCriteria>(
            stagingConfigFileReader,
            "connector.ucma.certificatethumbprint",
            v => new CertificateSearchCriteria(v, System.Security.Cryptography.X509Certificates.X509FindType.FindByThumbprint, System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine, System.Security.Cryptography.X509Certificates.StoreName.My),
            () => null);
        #endregion // connector.ucma.certificatethumbprint

        #region connector.ucma.groupchat.autoprovision
        var ucmaGroupChatAutoProvisionEnabled = GetSettingsValue<bool?>(
            stagingConfigFileReader,
            "connector.ucma.groupchat.autoprovision",
            v => bool.Parse(v),
            () => null);
        #endregion // connector.ucma.groupchat.autoprovision

        #region connector.ucma.groupchat.lookupserveraddress
        var ucmaGroupChatLookupServerAddress = GetSettingsValue<string>(
            stagingConfigFileReader,
            "connector.ucma.groupchat.lookupserveraddress",
            v => v,
            () => null);
        #endregion // connector.ucma.groupchat.lookupserveraddress

        #region connector.ucma.activedirectory.autodiscover
        // The Active Directory block below mixes flags with the values they govern, such as
        // autodiscover with forest and server names. This reader reads each key separately without
        // relating them.
        var ucmaActiveDirectoryAutoDiscover = GetSettingsValue<bool?>(
            stagingConfigFileReader,
            "connector.ucma.activedirectory.autodiscover",
            v => bool.Parse(v),
            () => null);
        #endregion // connector.ucma.activedirectory.autodiscover

        #region connector.ucma.activedirectory.forestname
        var ucmaActiveDirectoryForestName = GetSettingsValue<string>(
            stagingConfigFileReader,
            "connector.ucma.activedirectory.forestname",
            v => v,
            () => null);
        #endregion // connector.ucma.activedirectory.forestname

        #region connector.ucma.activedirectory.servername
        var ucmaActiveDirectoryServerName = GetSettingsValue<string>(
            stagingConfigFileReader,
            "connector.ucma.activedirectory.servername",
            v => v,
            () => null);
        #endregion // connector.ucma.activedirectory.servername

        #region connector.ucma.activedirectory.usedefaultport
        // The use-default-port flag and the explicit port on the next key are read independently.
        // Both can be present, and both can be null.
        var ucmaActiveDirectoryUseDefaultPort = GetSettingsValue<bool?>(
            stagingConfigFileReader,
            "connector.ucma.activedirectory.usedefaultport",
            v => bool.Parse(v),
            () => null);
        #endregion // connector.ucma.activedirectory.usedefaultport

        #region connector.ucma.activedirectory.port
        var ucmaActiveDirectoryPort = GetSettingsValue<int?>(
            stagingConfigFileReader,
            "connector.ucma.activedirectory.port",
            v => int.Parse(v),
            () => null);
        #endregion // connector.ucma.activedirectory.port

        #region connector.ucma.activedirectory.timeoutseconds
        // Seconds as a plain integer, with no conversion to TimeSpan and no check for zero or
        // negative values.
        var ucmaActiveDirectoryTimeoutSeconds = GetSettingsValue<int?>(
            stagingConfigFileReader,
            "connector.ucma.activedirectory.timeoutseconds",
            v => int.Parse(v),
            () => null);
        #endregion // connector.ucma.activedirectory.timeoutseconds

        #region connector.ucma.activedirectory.usedefaultnamingcontext
        var ucmaActiveDirectoryUseDefaultNamingContext = GetSettingsValue<bool?>(
            stagingConfigFileReader,
            "connector.ucma.activedirectory.usedefaultnamingcontext",
            v => bool.Parse(v),
            () => null);
        #endregion // connector.ucma.activedirectory.usedefaultnamingcontext

        #region connector.ucma.activedirectory.namingcontext
        var ucmaActiveDirectoryNamingContext = GetSettingsValue<string>(
            stagingConfigFileReader,
            "connector.ucma.activedirectory.namingcontext",
            v => v,
            () => null);
        #endregion // connector.ucma.activedirectory.namingcontext

        #region connector.ucma.activedirectory.searchfilter
        var ucmaActiveDirectorySearchFilter = GetSettingsValue<string>(
            stagingConfigFileReader,
            "connector.ucma.activedirectory.searchfilter",
            v => v,
            () => null);
        #endregion // connector.ucma.activedirectory.searchfilter

        #region connector.ucma.activedirectory.defaultdomain
        // The only UCMA key whose default is an empty string rather than null. Outside Default
        // mode, a missing default domain therefore reaches the configuration as "" instead of
        // null.
        var ucmaActiveDirectoryDefaultDomain = GetSettingsValue<string>(
            stagingConfigFileReader,
            "connector.ucma.activedirectory.defaultdomain",
            v => v,
            () => string.Empty);
        #endregion // connector.ucma.activedirectory.defaultdomain

        #region connector.ucma.localpreferencesrepository
        var ucmaLocalPreferencesRepository = GetSettingsValue<string>(
            stagingConfigFileReader,
            "connector.ucma.localpreferencesrepository",
            v => v,
            () => null);
        #endregion // connector.ucma.localpreferencesrepository

        #region connector.ucma.localserverhostname
        var ucmaLocalServerHostname = GetSettingsValue<string>(
            stagingConfigFileReader,
            "connector.ucma.localserverhostname",
            v => v,
            () => null);
        #endregion // connector.ucma.localserverhostname

        #region connector.ucma.groupchat.logging.enabled
        var ucmaGroupChatLoggingEnabled = GetSettingsValue<bool?>(
            stagingConfigFileReader,
            "connector.ucma.groupchat.logging.enabled",
            v => bool.Parse(v),
            () => null);
        #endregion // connector.ucma.groupchat.logging.enabled

        #region debug.connector.ucma.enabled
        var ucmaDebugModeEnabled = GetSettingsValue<bool?>(
            stagingConfigFileReader,
            "debug.connector.ucma.enabled",
            v => bool.Parse(v),
            () => null);
        #endregion // debug.connector.ucma.enabled

        #region debug.connector.ucma.security.disabled
        // Read as a "disabled" flag from the debug namespace and inverted on the next line before
        // it is stored.
        var ucmaSecurityDisabled = GetSettingsValue<bool?>(
            stagingConfigFileReader,
            "debug.connector.ucma.security.disabled",
            v => bool.Parse(v),
            () => null);
        // The lifted ! operator on bool? maps true to false and false to true, and keeps null as
        // null. A missing key outside Default mode therefore yields null security-enabled, not
        // true.
        var ucmaSecurityEnabled = !ucmaSecurityDisabled;
        #endregion // debug.connector.ucma.security.disabled

        #region debug.connector.ucma.sipauthenticationprotocol
        // Case-insensitive enum parse, read from the debug namespace like the two keys above.
        var ucmaSipAuthenticationProtocol = GetSettingsValue<SipAuthenticationProtocol?>(
            stagingConfigFileReader,
            "debug.connector.ucma.sipauthenticationprotocol",
            v => (SipAuthenticationProtocol)Enum.Parse(typeof(SipAuthenticationProtocol), v, true),
            () => null);
        #endregion // debug.connector.ucma.sipauthenticationprotocol

        #region connector.ucma.activedirectory.groupmembership.enabled
        // Loaded after the debug keys, although the constructor below takes it among the Active
        // Directory arguments. Load order and argument order are independent here.
        var ucmaActiveDirectoryGroupMembershipEnabled = GetSettingsValue<bool?>(
            stagingConfigFileReader,
            "connector.ucma.activedirectory.groupmembership.enabled",
            v => bool.Parse(v),
            () => null);
        #endregion // connector.ucma.activedirectory.groupmembership.enabled

        #region connector.ucma.activedirectory.groupmembership.name
        var ucmaActiveDirectoryGroupMembershipName = GetSettingsValue<string>(
            stagingConfigFileReader,
            "connector.ucma.activedirectory.groupmembership.name",
            v => v,
            () => null);
        #endregion // connector.ucma.activedirectory.groupmembership.name

        #region connector.ucma.conversationhistory.enabled
        var ucmaConversationHistoryEnabled = GetSettingsValue<bool?>(
            stagingConfigFileReader,
            "connector.ucma.conversationhistory.enabled",
            v => bool.Parse(v),
            () => null);
        #endregion // connector.ucma.conversationhistory.enabled

        // Passes the inverted security value, not the raw disabled flag. The argument order
        // differs from the load order, for example the group membership values come before the
        // local preferences repository.
        var ucmaConfiguration = new UcmaAdaptorConfiguration(
            ucmaAutoProvisionEnabled,
            ucmaAutoProvisionApplicationId,
            ucmaServerVersion,
            ucmaServerName,
            ucmaServerPort,
            ucmaListenPort,
            ucmaCertificateThumbprint,
            ucmaGroupChatAutoProvisionEnabled,
            ucmaGroupChatLookupServerAddress,
            ucmaActiveDirectoryAutoDiscover,
            ucmaActiveDirectoryForestName,
            ucmaActiveDirectoryServerName,
            ucmaActiveDirectoryUseDefaultPort,
            ucmaActiveDirectoryPort,
            ucmaActiveDirectoryTimeoutSeconds,
            ucmaActiveDirectoryUseDefaultNamingContext,
            ucmaActiveDirectoryNamingContext,
            ucmaActiveDirectorySearchFilter,
            ucmaActiveDirectoryDefaultDomain,
            ucmaActiveDirectoryGroupMembershipEnabled,
            ucmaActiveDirectoryGroupMembershipName,
            ucmaLocalPreferencesRepository,
            ucmaLocalServerHostname,
            ucmaDebugModeEnabled,
            ucmaSecurityEnabled,
            ucmaSipAuthenticationProtocol,
            ucmaGroupChatLoggingEnabled,
            ucmaConversationHistoryEnabled);

        return ucmaConfiguration;
    }

    /// <summary>
    /// Loads the 28 mobile chat keys listed below: host, ports, per-service security flags and
    /// thumbprints, platforms, push notification settings, pooling, session expiry and policies.
    /// Most defaults are null, but the three policy flags default to true, so outside Default mode
    /// a missing policy key leaves that restriction switched on.
    /// </summary>
    private MobileChatFeatureConfiguration LoadMobileChatFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
    {
        // mobile.authentication.certificatethumbprint
        // mobile.hostname
        // mobile.socketserver.security.enabled
        // mobile.identificationservice.security.enabled
        // mobile.sessionservice.security.enabled
        // mobile.socketserver.certificatethumbprint
        // mobile.identificationservice.certificatethumbprint
        // mobile.sessionservice.certificatethumbprint
        // mobile.sessionservice.overrideconfiguration
        // mobile.sessionservice.longpollingenabled
        // mobile.socketserver.port
        // mobile.proxy.externalfiledownloadservicebaseurl
        // mobile.proxy.sessionservicebaseurl
        // mobile.identificationservice.port
        // mobile.sessionservice.port
        // mobile.platforms
        // mobile.apns.certificaterevocationcheckdisabled
        // mobile.apns.certificatethumbprint
        // mobile.apns.hostname
        // mobile.apns.port
        // mobile.fcm.url
        // mobile.pooling.enabled
        // mobile.pooling.connectionstring
        // mobile.sessionexpiration.enabled
        // mobile.sessionexpiration.timeoutintervalseconds
        // mobile.policies.copypastedisabled
        // mobile.policies.notificationconversationinformationdisabled
        // mobile.policies.notificationmessagepreviewdisabled
        //////////////////////////////////////
        #region mobile.authentication.certificatethumbprint
        var mobileAuthenticationCertificateThumbprint = GetSettingsValue<CertificateSearchCriteria>(
            stagingConfigFileReader,
            "mobile.authentication.certificatethumbprint",
            v => new CertificateSearchCriteria(v, System.Security.Cryptography.X509Certificates.X509FindType.FindByThumbprint, System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine, System.Security.Cryptography.X509Certificates.StoreName.My),
            () => null);
        #endregion // mobile.authentication.certificatethumbprint

        #region mobile.hostname
        // The host name is kept verbatim, with no validation of its form.
        var mobileHostName = GetSettingsValue<string>(
            stagingConfigFileReader,
            "mobile.hostname",
            v => v,
            () => null);
        #endregion // mobile.hostname

        #region mobile.socketserver.security.enabled
        var mobileSocketServerSecurityEnabled = GetSettingsValue<bool?>(
            stagingConfigFileReader,
            "mobile.socketserver.security.enabled",
            v => bool.Parse(v),
            () => null);
        #endregion // mobile.socketserver.security.enabled

        #region mobile.identificationservice.security.enabled
        var mobileIdentificationServiceSecurityEnabled = GetSettingsValue<bool?>(
            stagingConfigFileReader,
            "mobile.identificationservice.security.enabled",
            v => bool.Parse(v),
            () => null);
        #endregion // mobile.identificationservice.security.enabled

        #region mobile.sessionservice.security.enabled
        var mobileSessionServiceSecurityEnabled = GetSettingsValue<bool?>(
            stagingConfigFileReader,
            "mobile.sessionservice.security.enabled",
            v => bool.Parse(v),
            () => null);
        #endregion // mobile.sessionservice.security.enabled

        #region mobile.socketserver.certificatethumbprint
        // Each mobile service has its own thumbprint key, converted to separate search criteria.
        // Nothing here requires them to match or differ.
        var mobileSocketServerCertificateThumbprint = GetSettingsValue<CertificateSearchCriteria>(
            stagingConfigFileReader,
            "mobile.socketserver.certificatethumbprint",
            v => new CertificateSearchCriteria(v, System.Security.Cryptography.X509Certificates.X509FindType.FindByThumbprint, System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine, System.Security.Cryptography.X509Certificates.StoreName.My),
            () => null);
        #endregion // mobile.socketserver.certificatethumbprint

        #region mobile.identificationservice.certificatethumbprint
        var mobileIdentificationServiceCertificateThumbprint = GetSettingsValue<CertificateSearchCriteria>(
            stagingConfigFileReader,
            "mobile.identificationservice.certificatethumbprint",
            v => new CertificateSearchCriteria(v, System.Security.Cryptography.X509Certificates.X509FindType.FindByThumbprint, System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine, System.Security.Cryptography.X509Certificates.StoreName.My),
            () => null);
        #endregion // mobile.identificationservice.certificatethumbprint

        #region mobile.sessionservice.certificatethumbprint
        var mobileSessionServiceCertificateThumbprint = GetSettingsValue<CertificateSearchCriteria>(
            stagingConfigFileReader,
            "mobile.sessionservice.certificatethumbprint",
            v => new CertificateSearchCriteria(v, System.Security.Cryptography.X509Certificates.X509FindType.FindByThumbprint, System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine, System.Security.Cryptography.X509Certificates.StoreName.My),
            () => null);
        #endregion // mobile.sessionservice.certificatethumbprint

        #region mobile.sessionservice.overrideconfiguration
        var mobileSessionServiceOverrideConfiguration = GetSettingsValue<bool?>(
            stagingConfigFileReader,
            "mobile.sessionservice.overrideconfiguration",
            v => bool.Parse(v),
            () => null);
        #endregion // mobile.sessionservice.overrideconfiguration

        #region mobile.sessionservice.longpollingenabled
        var mobileSessionServiceLongPollingEnabled = GetSettingsValue<bool?>(
            stagingConfigFileReader,
            "mobile.sessionservice.longpollingenabled",
            v => bool.Parse(v),
            () => null);
        #endregion // mobile.sessionservice.longpollingenabled

        #region mobile.socketserver.port
        var mobileSocketServerPort = GetSettingsValue<int?>(
            stagingConfigFileReader,
            "mobile.socketserver.port",
            v => int.Parse(v),
            () => null);
        #endregion // mobile.socketserver.port

        #region mobile.proxy.externalfiledownloadservicebaseurl
        var mobileProxyExternalFileDownloadServiceBaseUrl = GetSettingsValue<string>(
            stagingConfigFileReader,
            "mobile.proxy.externalfiledownloadservicebaseurl",
            v => v,
            () => null);
        #endregion // mobile.proxy.externalfiledownloadservicebaseurl

        #region mobile.proxy.sessionservicebaseurl
        var mobileProxySessionServiceBaseUrl = GetSettingsValue<string>(
            stagingConfigFileReader,
            "mobile.proxy.sessionservicebaseurl",
            v => v,
            () => null);
        #endregion // mobile.proxy.sessionservicebaseurl

        #region mobile.identificationservice.port
        var mobileIdentificationServicePort = GetSettingsValue<int?>(
            stagingConfigFileReader,
            "mobile.identificationservice.port",
            v => int.Parse(v),
            () => null);
        #endregion // mobile.identificationservice.port

        #region mobile.sessionservice.port
        var mobileSessionServicePort = GetSettingsValue<int?>(
            stagingConfigFileReader,
            "mobile.sessionservice.port",
            v => int.Parse(v),
            () => null);
        #endregion // mobile.sessionservice.port

        #region mobile.platforms
        // A list type with an explicit converter, unlike the bypass list, which uses a method
        // group and is turned into a list at construction.
        var mobilePlatforms = GetSettingsValue<List<MobileChatPlatformIdentifier>>(
            stagingConfigFileReader,
            "mobile.platforms",
            v =>
            {
                // ToList forces every element to be parsed inside GetSettingsValue's try. One
                // unknown platform name, for example "android,foo" when "foo" is not a member,
                // fails the whole key as BadFormat instead of failing later during enumeration.
                return StagingConfigurationValueParserSerializer.ParseAsCollection(v).Select(p => (MobileChatPlatformIdentifier)Enum.Parse(typeof(MobileChatPlatformIdentifier), p, true)).ToList();
            },
            () => null);
        #endregion // mobile.platforms

        #region mobile.apns.certificaterevocationcheckdisabled
        // Read as a "disabled" flag and passed on without inversion, unlike the UCMA security
        // flag.
        var mobileApnsCertificateRevocationCheckDisabled = GetSettingsValue<bool?>(
            stagingConfigFileReader,
            "mobile.apns.certificaterevocationcheckdisabled",
            v => bool.Parse(v),
            () => null);
        #endregion // mobile.apns.certificaterevocationcheckdisabled

        #region mobile.apns.certificatethumbprint
        var mobileApnsCertificateThumbprint = GetSettingsValue<CertificateSearchCriteria>(
            stagingConfigFileReader,
            "mobile.apns.certificatethumbprint",
            v => new CertificateSearchCriteria(v, System.Security.Cryptography.X509Certificates.X509FindType.FindByThumbprint, System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine, System.Security.Cryptography.X509Certificates.StoreName.My),
            () => null);
        #endregion // mobile.apns.certificatethumbprint

        #region mobile.apns.hostname
        var mobileApnsHostname = GetSettingsValue<string>(
            stagingConfigFileReader,
            "mobile.apns.hostname",
            v => v,
            () => null);
        #endregion // mobile.apns.hostname

        #region mobile.apns.port
        // The push notification port is a plain int.Parse, with no range check.
        var mobileApnsPort = GetSettingsValue<int?>(
            stagingConfigFileReader,
            "mobile.apns.port",
            v => int.Parse(v),
            () => null);
        #endregion // mobile.apns.port

        #region mobile.fcm.url
        var mobileFcmUrl = GetSettingsValue<string>(
            stagingConfigFileReader,
            "mobile.fcm.url",
            v => v,
            () => null);
        #endregion // mobile.fcm.url

        #region mobile.pooling.enabled
        // The pooling flag and the connection string on the next key are read independently.
        // Either can be null outside Default mode.
        var mobilePoolingEnabled = GetSettingsValue<bool?>(
            stagingConfigFileReader,
            "mobile.pooling.enabled",
            v => bool.Parse(v),
            () => null);
        #endregion // mobile.pooling.enabled

        #region mobile.pooling.connectionstring
        // The connection string is taken verbatim.
        var mobilePoolingConnectionString = GetSettingsValue<string>(
            stagingConfigFileReader,
            "mobile.pooling.connectionstring",
            v => v,
            () => null);
        #endregion // mobile.pooling.connectionstring

        #region mobile.sessionexpiration.enabled
        // The session expiry flag and its timeout interval are independent keys. The timeout is
        // plain seconds with no minimum.
        var mobileExpirationEnabled = GetSettingsValue<bool?>(
            stagingConfigFileReader,
            "mobile.sessionexpiration.enabled",
            v => bool.Parse(v),
            () => null);
        #endregion // mobile.sessionexpiration.enabled

        #region mobile.sessionexpiration.timeoutintervalseconds
        var mobileExpirationTimeoutIntervalSeconds = GetSettingsValue<int?>(
            stagingConfigFileReader,
            "mobile.sessionexpiration.timeoutintervalseconds",
            v => int.Parse(v),
            () => null);
        #endregion // mobile.sessionexpiration.timeoutintervalseconds

        #region mobile.policies.copypastedisabled
        // Defaults to true rather than null, so outside Default mode an absent key keeps
        // copy-paste disabled.
        var mobilePolicyCopyPasteDisabled = GetSettingsValue<bool?>(
            stagingConfigFileReader,
            "mobile.policies.copypastedisabled",
            v => bool.Parse(v),
            () => true);
        #endregion // mobile.policies.copypastedisabled

        #region mobile.policies.notificationconversationinformationdisabled
        // Also defaults to true, keeping conversation details out of notifications when the key is
        // absent outside Default mode.
        var mobilePolicyNotificationConversationInformationDisabled = GetSettingsValue<bool?>(
            stagingConfigFileReader,
            "mobile.policies.notificationconversationinformationdisabled",
            v => bool.Parse(v),
            () => true);
        #endregion // mobile.policies.notificationconversationinformationdisabled

        #region mobile.policies.notificationmessagepreviewdisabled
        // Defaults to true like the other policy keys, so message previews stay disabled when the
        // key is absent outside Default mode.
        var mobilePolicyNotificationMessagePreviewDisabled = GetSettingsValue<bool?>(
            stagingConfigFileReader,
            "mobile.policies.notificationmessagepreviewdisabled",
            v => bool.Parse(v),
            () => true);
        #endregion // mobile.policies.notificationmessagepreviewdisabled

        // Arguments are positional and differ from the load order. For example, the
        // message-preview policy is passed before the conversation-information policy, the reverse
        // of how they are read, so any reordering must be checked against the constructor's
        // parameter list.
        var mobileConfiguration = new MobileChatFeatureConfiguration(
            mobileHostName,
            mobileSocketServerPort,
            mobileProxyExternalFileDownloadServiceBaseUrl,
            mobileProxySessionServiceBaseUrl,
            mobileIdentificationServicePort,
            mobileSessionServicePort,
            mobileSocketServerSecurityEnabled,
            mobileSocketServerCertificateThumbprint,
            mobileIdentificationServiceSecurityEnabled,
            mobileIdentificationServiceCertificateThumbprint,
            mobileSessionServiceOverrideConfiguration,
            mobileSessionServiceSecurityEnabled,
            mobileSessionServiceCertificateThumbprint,
            mobileAuthenticationCertificateThumbprint,
            mobilePlatforms,
            mobileApnsCertificateThumbprint,
            mobileApnsHostname,
            mobileApnsPort,
            mobileApnsCertificateRevocationCheckDisabled,
            mobileSessionServiceLongPollingEnabled,
            mobileFcmUrl,
            mobilePoolingEnabled,
            mobilePoolingConnectionString,
            mobileExpirationEnabled,
            mobileExpirationTimeoutIntervalSeconds,
            mobilePolicyCopyPasteDisabled,
            mobilePolicyNotificationMessagePreviewDisabled,
            mobilePolicyNotificationConversationInformationDisabled);

        return mobileConfiguration;
    }

    /// <summary>
    /// Loads the two add-ins keys, an enabled flag and a set of URL rewrite rules, both defaulting
    /// to null, and pairs them in an AddInsConfiguration.
    /// </summary>
    private AddInsConfiguration LoadAddInsConfiguration(IStagingConfigFileReader stagingConfigFileReader)
    {
        // global.service.addins.enabled
        // global.service.addins.urlrewriterules
        //////////////////////////////////////
        #region global.service.addins.enabled
        var globalServiceAddInsEnabled = GetSettingsValue<bool?>(
            stagingConfigFileReader,
            "global.service.addins.enabled",
            v => bool.Parse(v),
            () => null);
        #endregion // global.service.addins.enabled

        #region global.service.addins.urlrewriterules
        // StagingConfigurationValueParserSerializer.ParseAsDictionary is the converter, so any
        // exception it throws for this key is reported as BadFormat.
        var globalServiceAddInsUrlRewriteRules = GetSettingsValue<IDictionary<string, string>>(
            stagingConfigFileReader,
            "global.service.addins.urlrewriterules",
            StagingConfigurationValueParserSerializer.ParseAsDictionary,
            () => null);
        #endregion // global.service.addins.urlrewriterules

        // The dictionary is passed on exactly as the parser returned it, with no copy made here,
        // unlike the bypass list in the general section.
        var addInsConfiguration = new AddInsConfiguration(globalServiceAddInsEnabled, globalServiceAddInsUrlRewriteRules);

        return addInsConfiguration;
    }

    /// <summary>
    /// Loads the thirteen web client keys listed below: timeouts, service security, port and base
    /// path, authentication mechanisms and protocol, certificate thumbprints and redirect URLs.
    /// Defaults are null except for the mechanism-selection flag, which falls back to false.
    /// </summary>
    private WebClientFeatureConfiguration LoadWebClientFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
    {
        // web.longpolling.timeoutseconds
        // web.service.security.enabled
        // web.service.port
        // web.service.certificatethumbprint
        // web.session.inactivitytimeoutseconds
        // web.authentication.mechanisms
        // web.authentication.windowsprotocol
        // web.authentication.httpheadername
        // web.authentication.certificatethumbprint
        // web.redirecturl.authenticationfailure
        // web.redirecturl.logoff
        // web.authentication.mechanismselectionenabled
        // web.service.basepath
        //////////////////////////////////////
        #region web.longpolling.timeoutseconds
        var webLongPollingTimeoutSeconds = GetSettingsValue<int?>(
            stagingConfigFileReader,
            "web.longpolling.timeoutseconds",
            v => int.Parse(v),
            () => null);
        #endregion // web.longpolling.timeoutseconds

        #region web.service.security.enabled
        // Nullable, so outside Default mode a missing key stays null instead of turning into
        // false.
        var webServiceSecurityEnabled = GetSettingsValue<bool?>(
            stagingConfigFileReader,
            "web.service.security.enabled",
            v => bool.Parse(v),
            () => null);
        #endregion // web.service.security.enabled

        #region web.service.port
        var webServicePort = GetSettingsValue<int?>(
            stagingConfigFileReader,
            "web.service.port",
            v => int.Parse(v),
            () => null);
        #endregion // web.service.port

        #region web.service.certificatethumbprint
        var webServiceCertificateThumbprint = GetSettingsValue<CertificateSearchCriteria>(
            stagingConfigFileReader,
            "web.service.certificatethumbprint",
            v => new CertificateSearchCriteria(v, System.Security.Cryptography.X509Certificates.X509FindType.FindByThumbprint, System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine, System.Security.Cryptography.X509Certificates.StoreName.My),
            () => null);
        #endregion // web.service.certificatethumbprint

        #region web.session.inactivitytimeoutseconds
        var webSessionInactivityTimeoutSeconds = GetSettingsValue<int?>(
            stagingConfigFileReader,
            "web.session.inactivitytimeoutseconds",
            v => int.Parse(v),
            () => null);
        #endregion // web.session.inactivitytimeoutseconds

        #region web.authentication.mechanisms
        // Same pattern as the mobile platforms: the comma-separated collection is parsed element
        // by element into a list inside the converter.
        var webAuthenticationAuthenticationMechanisms = GetSettingsValue<List<AuthenticationMechanism>>(
            stagingConfigFileReader,
            "web.authentication.mechanisms",
            v =>
            {
                // ToList runs the enum parsing immediately, so an unknown mechanism name fails
                // this key as BadFormat within GetSettingsValue rather than when the list is later
                // enumerated.
                return StagingConfigurationValueParserSerializer.ParseAsCollection(v).Select(p => (AuthenticationMechanism)Enum.Parse(typeof(AuthenticationMechanism), p, true)).ToList();
            },
            () => null);
        #endregion // web.authentication.mechanisms

        #region web.authentication.windowsprotocol
        var webAuthenticationWindowsprotocol = GetSettingsValue<WindowsAuthenticationProtocol?>(
            stagingConfigFileReader,
            "web.authentication.windowsprotocol",
            v =>
            {
                // A block-bodied lambda doing the same case-insensitive enum parse that other keys
                // write as an expression.
                return (WindowsAuthenticationProtocol)Enum.Parse(typeof(WindowsAuthenticationProtocol), v, true);
            },
            () => null);
        #endregion // web.authentication.windowsprotocol

        #region web.authentication.httpheadername
        // The header name is kept verbatim, with no check for allowed header characters.
        var webAuthenticationHttpHeaderName = GetSettingsValue<string>(
            stagingConfigFileReader,
            "web.authentication.httpheadername",
            v => v,
            () => null);
        #endregion // web.authentication.httpheadername

        #region web.authentication.certificatethumbprint
        var webAuthenticationCertificateThumbprint = GetSettingsValue<CertificateSearchCriteria>(
            stagingConfigFileReader,
            "web.authentication.certificatethumbprint",
            v => new CertificateSearchCriteria(v, System.Security.Cryptography.X509Certificates.X509FindType.FindByThumbprint, System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine, System.Security.Cryptography.X509Certificates.StoreName.My),
            () => null);
        #endregion // web.authentication.certificatethumbprint

        #region web.redirecturl.authenticationfailure
        // The two redirect URLs are kept as plain strings, with no URI parsing.
        var webRedirectUrlAuthenticationFailure = GetSettingsValue<string>(
            stagingConfigFileReader,
            "web.redirecturl.authenticationfailure",
            v => v,
            () => null);
        #endregion // web.redirecturl.authenticationfailure

        #region web.redirecturl.logoff
        var webRedirectUrlLogoff = GetSettingsValue<string>(
            stagingConfigFileReader,
            "web.redirecturl.logoff",
            v => v,
            () => null);
        #endregion // web.redirecturl.logoff

        #region web.authentication.mechanismselectionenabled
        // The only web key with a non-null default. Outside Default mode a missing key gives
        // false, so mechanism selection stays off.
        var webAuthenticationMechanismSelectionEnabled = GetSettingsValue<bool?>(
            stagingConfigFileReader,
            "web.authentication.mechanismselectionenabled",
            v => bool.Parse(v),
            () => false);
        #endregion // web.authentication.mechanismselectionenabled

        #region web.service.basepath
        // The base path is kept verbatim, with no normalization of leading or trailing slashes.
        var webServiceBasePath = GetSettingsValue<string>(
            stagingConfigFileReader,
            "web.service.basepath",
            v => v,
            () => null);
        #endregion // web.service.basepath

        // Arguments are positional and differ from the load order: the logoff redirect is passed
        // before the authentication-failure redirect, the reverse of how they are read above.
        var webConfiguration = new WebClientFeatureConfiguration(
            webLongPollingTimeoutSeconds,
            webServiceSecurityEnabled,
            webServicePort,
            webServiceCertificateThumbprint,
            webSessionInactivityTimeoutSeconds,
            webAuthenticationAuthenticationMechanisms,
            webAuthenticationWindowsprotocol,
            webAuthenticationHttpHeaderName,
            webAuthenticationCertificateThumbprint,
            webRedirectUrlLogoff,
            webRedirectUrlAuthenticationFailure,
            webAuthenticationMechanismSelectionEnabled,
            webServiceBasePath);

        // Returned to ReadAsync, which loads it before the add-ins section and places it before
        // add-ins in the bundle.
        return webConfiguration;
    }
    #endregion
}

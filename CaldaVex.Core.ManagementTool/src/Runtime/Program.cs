/*
 * Entry point of the management tool. It logs the version and environment, hooks logging for
 * unhandled exceptions, then reads the configuration. The configuration is validated with the
 * debug or release validator, depending on the "managementtool.debug" app setting, and a
 * validation failure is logged and ends the process. A single-instance bootstrapper keyed by the
 * application identifier then lets only the first instance create and run the App. Remoting or
 * security failures during that check are logged, and startup continues.
 */
namespace CaldaVex.Core.ManagementTool.Runtime;

using System;
using System.Configuration;
using System.Runtime.Remoting;
using System.Security;
using System.Windows;

using CaldaVex.Core.Common.Configuration;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;

using Logger = CaldaVex.Core.Common.Logging.Logger;

public static class Program
{
    /// <summary>
    /// WPF requires the main thread to be a single-threaded apartment.
    /// </summary>
    [STAThreadAttribute]
    public static void Main()
    {
        var environmentDescription = GetEnvironmentDescription();

        Common.Logging.Logger.Verbose(
            "Initializing application version '{0}' by reading local configuration. The process is running in environment '{1}'.",
            GetVersionDescription(),
            environmentDescription);

        // The handler is attached before the configuration is read, so exceptions from reading or
        // parsing are also logged.
        AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;

        // Reading happens outside the try block, so only validation errors are handled by the
        // catch below.
        var localConfiguration = new LocalConfigurationReader(new AppSettingsConfigurationProvider()).GetLocalConfiguration();

        try
        {
            // bool.Parse accepts "true" or "false" in any case. A missing setting throws
            // ArgumentNullException and a value such as "yes" throws FormatException, and neither
            // is caught by the ValidationException handler.
            var validator = bool.Parse(ConfigurationManager.AppSettings["managementtool.debug"]) ? new DebugLocalConfigurationValidator() as AbstractLocalConfigurationValidator : new ReleaseLocalConfigurationValidator() as AbstractLocalConfigurationValidator;

            ValidityAssertionHelper.AssertDataValid(validator, localConfiguration, "local configuration validator");
        }
        catch (ValidationException<LocalConfigurationValidationErrorCode> validationException)
        {
            Logger.Error("Failed to initialize the application as the local configuration failed validation. See the exception for details.", validationException);
            return;
        }

        Logger.Info(
            "The local application configuration has been read and validated as '{0}'. The single instance bootstrapper will be initialized with application identifier '{1}'. The process is running in environment '{2}'.",
            localConfiguration,
            localConfiguration.ApplicationIdentifier,
            environmentDescription);

        // The null-forgiving operator relies on validation: the application identifier rule is one
        // of the common rules, so a configuration that reaches this point has a non-empty
        // identifier.
        using (var singleInstanceBootstrapper = new SingleInstanceBootstrapper<App>(localConfiguration.ApplicationIdentifier!))
        {
            try
            {
                // A false result ends Main, so the process exits without creating the App.
                if (!singleInstanceBootstrapper.InitializeAsFirstInstance())
                {
                    Logger.Verbose("Abandoning initialization of application as this instance is not the first instance.");
                    return;
                }
            }
            catch (RemotingException remotingException)
            {
                Logger.Error("Failed to initialize single instance bootstrapper as a remoting operation failed. See the exception for details. Continuing with application launch.", remotingException);
            }
            catch (SecurityException securityException)
            {
                Logger.Error("Failed to initialize single instance bootstrapper due to permissions issues when initializing the remoting channel. See the exception for details. Continuing with application launch.", securityException);
            }

            Logger.Verbose("Continuing initialization of main application as this instance is the first instance.");

            var application = new App(localConfiguration);

            // InitializeComponent loads the App's XAML definition before Run starts the message
            // loop. Run blocks until the application shuts down, and only then is the bootstrapper
            // disposed.
            application.InitializeComponent();
            application.Run();
        }
    }

    /// <summary>
    /// Only logs the exception; it does not stop the runtime from handling the exception further.
    /// </summary>
    private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs unhandledExceptionEventArgs)
    {
        Common.Logging.Logger.Error("An unhandled exception has been thrown.", (Exception)unhandledExceptionEventArgs.ExceptionObject);
    }

    private static string GetVersionDescription()
    {
        var entryAssemblyVersion = EnvironmentInfo.EntryAssemblyVersion ?? "<unknown>";
        var entryAssemblyInformationalVersion = EnvironmentInfo.EntryAssemblyInformationalVersion ?? "<unknown>";

        return entryAssemblyVersion.Equals(entryAssemblyInformationalVersion, StringComparison.Ordinal) ? entryAssemblyVersion : entryAssemblyInformationalVersion + " / " + entryAssemblyVersion;
    }

    private static string GetEnvironmentDescription()
    {
        return $"[Base Path='{EnvironmentInfo.BaseDirectoryPath}', User Name='{EnvironmentInfo.LocalUserName}', Host FQDN='{EnvironmentInfo.FullyQualifiedDomainName}']";
    }
}

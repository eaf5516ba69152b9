/*
 * Backs the about view by exposing a display product name, the support mail address and three
 * commands. Two commands open a log file's location in the file explorer: one uses the management
 * tool log path, the other uses the host folder combined with the log location from the
 * configuration bundle. That bundle is supplied through Initialize, so the host log command does
 * nothing until Initialize has run. The third command opens a mailto link for the support address.
 * Both the file-opening and the mail work are queued on the scheduler service taken from the
 * service locator, and failures are reported to the user as warnings through the message display
 * service.
 */
using System;
using CaldaVex.Core.Common.Configuration;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Scheduling;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.ManagementTool.Infrastructure;
using CaldaVex.Core.ManagementTool.Model;
using CaldaVex.Core.ManagementTool.Properties;

namespace CaldaVex.Core.ManagementTool.ViewModels.Application
{
    /// <summary>
    /// Represents a view model managing the display of the about view.
    /// </summary>
    internal sealed class AboutViewModel : ViewModelBase
    {
        /// <summary>
        /// Must be non-empty, because it is passed unchanged to OpenFileLocation, which asserts a
        /// non-empty path.
        /// </summary>
        private readonly string managementToolLogPath;
        /// <summary>
        /// Only checked for null, so an empty folder path is accepted; it is the base that the
        /// configured host log location is combined with.
        /// </summary>
        private readonly string hostFolderPath;
        private readonly IMessageDisplayService displayService;
        private readonly IFileUtilities fileUtilities;
        private readonly IProcessManager processManager;
        private readonly IFileExplorerManager fileExplorerManager;
        /// <summary>
        /// Null until Initialize is called; OpenHostLogLocation checks for null before reading the
        /// log location from it.
        /// </summary>
        private ConfigurationBundle configuration;

        /// <summary>
        /// Initializes a new instance of the <see cref="AboutViewModel"/> class.
        /// </summary>
        /// <param name="managementToolLogPath">The path to the management tool log file.</param>
        /// <param name="hostFolderPath">Path to the folder containing the host instance that is being managed.</param>
        /// /// <param name="productName">The name of the product.</param>
        /// <param name="displayService">A service for displaying messages.</param>
        /// <param name="fileUtilities">A set of utilities for handling files.</param>
        /// <param name="processManager">A set of utilities for starting processes.</param>
        /// <param name="fileExplorerManager">A strategy for opening file explorer locations.</param>
        public AboutViewModel(
            string managementToolLogPath,
            string hostFolderPath,
            string productName, IMessageDisplayService displayService, IFileUtilities fileUtilities,
            IProcessManager processManager, IFileExplorerManager fileExplorerManager)
        {
            AssertionHelper.NotNullOrEmpty(managementToolLogPath, "managementToolLogPath");
            // Unlike the log path, the host folder may be empty, and productName is validated but
            // only used to build ProductName, not stored.
            AssertionHelper.NotNull(hostFolderPath, "hostFolderPath");
            AssertionHelper.NotNullOrEmpty(productName, "productName");
            AssertionHelper.NotNull(displayService, "displayService");
            AssertionHelper.NotNull(fileUtilities, "fileUtilities");
            AssertionHelper.NotNull(processManager, "processManager");
            AssertionHelper.NotNull(fileExplorerManager, "fileExplorerManager");

            this.managementToolLogPath = managementToolLogPath;
            this.hostFolderPath = hostFolderPath;
            this.displayService = displayService;
            this.fileUtilities = fileUtilities;
            this.processManager = processManager;
            this.fileExplorerManager = fileExplorerManager;
            // The display name is the given product name and the resource suffix joined by a
            // single space.
            ProductName = productName + " " + TextResources.ProductNameSuffix;
            // Each command is created once here and simply calls the matching private handler when
            // executed.
            GetManagementToolLogCommand = new ViewModelRelayCommand(OpenManagementToolLogLocation);
            GetHostLogCommand = new ViewModelRelayCommand(OpenHostLogLocation);
            MailToCommand = new ViewModelRelayCommand(OpenEmailApplication);
        }

        /// <summary>
        /// Gets the support email address.
        /// </summary>
        public static string MailToAddress => TextResources.SupportEmailAddress;

        /// <summary>
        /// Gets the name of the product.
        /// </summary>
        public string ProductName { get; }

        /// <summary>
        /// Gets the command for requesting the management tool log location.
        /// </summary>
        public System.Windows.Input.ICommand GetManagementToolLogCommand { get; }

        /// <summary>
        /// Gets the command for requesting the location of the host log.
        /// </summary>
        public System.Windows.Input.ICommand GetHostLogCommand { get; }

        /// <summary>
        /// Gets the command for requesting a mail send.
        /// </summary>
        public System.Windows.Input.ICommand MailToCommand { get; }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <param name="configurationBundle">The configuration bundle.</param>
        public void Initialize(ConfigurationBundle configurationBundle)
        {
            // A later call replaces the stored bundle, and the host log command reads whichever
            // bundle is current at the moment it is executed.
            AssertionHelper.NotNull(configurationBundle, "configurationBundle");
            configuration = configurationBundle;
        }

        private void OpenManagementToolLogLocation()
        {
            Logger.Verbose("Handling request to show management tool log location by opening file location '{0}'.", managementToolLogPath);
            OpenFileLocation(managementToolLogPath);
        }

        private void OpenHostLogLocation()
        {
            // Before Initialize, the request is only logged as an error and dropped; the user sees
            // no message.
            if (configuration == null)
            {
                Logger.Error("Cannot process request to open host log location as this instance has not been initialized with configuration.");
                return;
            }

            var logFileLocation = configuration.General.LogFileLocation;
            Logger.Verbose("Handling request to show host log location by building log file location from installation path '{0}' and log file location '{1}'.", hostFolderPath, logFileLocation);
            // A null or empty log location means no host log is configured, so the request is
            // ignored here, which also keeps OpenFileLocation's non-empty assertion from being
            // hit.
            if (String.IsNullOrEmpty(logFileLocation))
            {
                Logger.Verbose("Ignoring request to show host log location as no log location has been specified in the current configuration.");
                return;
            }

            // How the host folder and the configured location are joined is left to the file
            // utilities.
            string logFilePath = fileUtilities.GetCombinedPath(hostFolderPath, logFileLocation);
            Logger.Verbose("Handling request to show host log location by opening file location '{0}'.", logFilePath);
            OpenFileLocation(logFilePath);
        }

        /// <summary>
        /// Declared async void so a command can call it without awaiting; the caller returns at the
        /// await, and the explorer call and any warning happen inside the scheduled delegate.
        /// </summary>
        private async void OpenFileLocation(string filepath)
        {
            AssertionHelper.NotNullOrEmpty(filepath, "filepath");

            Logger.Verbose("Opening file location '{0}' by queuing execution on scheduler service.", filepath);
            await ServiceLocator.Instance.GetObjectOfType<ISchedulerService>().ScheduleAsync(_ =>
            {
                Logger.Verbose("Processing queued opening of file location '{0}' by displaying via file explorer manager.", filepath);

                // A false result from the explorer manager produces a "File not found" warning
                // that quotes the full path.
                if (!fileExplorerManager.DisplayAndSelect(filepath))
                {
                    Logger.Verbose("Showing warning message as the file location '{0}' was not found for opening.", filepath);
                    displayService.ShowWarning("File not found", "No file was found at \"" + filepath + "\".");
                }
            });
        }

        private async void OpenEmailApplication()
        {
            // The link is the support address with a "mailto:" prefix, and it is passed as-is to
            // the process manager as the thing to start.
            string link = "mailto:" + MailToAddress;

            Logger.Verbose("Handling request to show email application for address '{0}' by queuing execution of opening of link '{1}' on scheduler service.", MailToAddress, link);

            await ServiceLocator.Instance.GetObjectOfType<ISchedulerService>().ScheduleAsync(_ =>
            {
                try
                {
                    Logger.Verbose("Processing request to open support mail application by starting process '{0}'.", link);
                    processManager.Start(link);
                }
                catch (InvalidOperationException operationException)
                {
                    Logger.Error("Failed to open default mail client. See the exception for details.", operationException);
                    displayService.ShowWarning("Cannot open mail application", "Could not open your default mail client.");
                }
                catch (ProcessException processException)
                {
                    Logger.Error("Failed to open default mail client. See the exception for details.", processException);
                    displayService.ShowWarning("Cannot open mail application", "Could not open your default mail client.");
                }
                catch (Exception exception)
                {
                    // InvalidOperationException, ProcessException and all other non-critical
                    // exceptions get the same log entry and warning; only exceptions that the
                    // helper classes as critical are rethrown out of the scheduled delegate.
                    if (ExceptionHelper.IsCriticalException(exception))
                        throw;
                    Logger.Error("Failed to open default mail client. See the exception for details.", exception);
                    displayService.ShowWarning("Cannot open mail application", "Could not open your default mail client.");
                }
            });
        }
    }
}

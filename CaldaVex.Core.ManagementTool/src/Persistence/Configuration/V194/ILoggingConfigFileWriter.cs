/*
 * A writer contract for the logging config. It sets the log file location and the logging level,
 * both given as plain strings.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V194
{
    internal interface ILoggingConfigFileWriter : IConfigFileWriter
    {
        void SetLogFileLocation(string logFileLocation);

        void SetLoggingLevel(string loggingLevel);
    }
}

/*
 * Logging levels in the V39 model, numbered implicitly, so Error is 0 and Warning is 3.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V39.Model
{
    internal enum LoggingLevel
    {
        Error,
        Info,
        Verbose,
        Warning,
    }
}

/*
 * Reasons why impersonation fails: an invalid logon type, or unknown.
 */
namespace CaldaVex.Core.ManagementTool.ViewModels.Database
{
    public enum ImpersonationFailureReason
    {
        InvalidLogOnType,
        Unknown
    }
}

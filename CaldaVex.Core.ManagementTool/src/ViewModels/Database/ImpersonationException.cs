/*
 * Carries an impersonation failure together with its ImpersonationFailureReason, exposed both as a
 * property and under the "FailureReason" key of Exception.Data.
 */
using System;

namespace CaldaVex.Core.ManagementTool.ViewModels.Database
{
    public sealed class ImpersonationException : Exception
    {
        public ImpersonationException(string message, Exception innerException, ImpersonationFailureReason failureReason) : base(message, innerException)
        {
            FailureReason = failureReason;
            Data.Add("FailureReason", FailureReason);
        }

        public ImpersonationFailureReason FailureReason { get; }
    }
}

using System;
using CaldaVex.Core.Common.Logging;

namespace CaldaVex.Core.Infrastructure.Exchange
{
    /// <summary>
    /// Represents a diagnostic error action.
    /// </summary>
    [Serializable]
    internal sealed class DiagnosticErrorAction : DiagnosticAction
    {
        /// <summary>
        /// Initializes an instance of the DiagnosticErrorAction class.
        /// </summary>
        /// <param name="description">The description of the error.</param>
        /// <param name="exception">The associated exception, if any (can be null).</param>
        public DiagnosticErrorAction(string description, Exception exception)
            : base(description)
        {
            Exception = exception;
        }

        /// <summary>
        /// Gets the exception associated with this error action.
        /// </summary>
        public Exception Exception { get; }

        /// <summary>
        /// Gets a string representing the diagnostic error action.
        /// </summary>
        /// <returns>A string representing the diagnostic error action.</returns>
        public override string ToString()
        {
            // The exception's own ToString includes its message and stack trace, so this output
            // can run to several lines.
            return $"[Diagnostic Error Action: " +
                       $"Description='{Description}', " +
                       $"Exception='{Exception?.ToString() ?? "<none>"}']";
        }
    }
}

using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Infrastructure.Exchange
{
    /// <summary>
    /// Represents an action performed when trying to provision Exchange Web Services. 
    /// </summary>
    [Serializable]
    public class DiagnosticAction
    {
        /// <summary>
        /// Initializes an instance of the DiagnosticAction class.
        /// </summary>
        /// <param name="description">The description of the action.</param>
        public DiagnosticAction(string description)
        {
            // Description must not be null. An empty string is accepted and prints as
            // Description=''.
            AssertionHelper.NotNull(description, "description");

            Description = description;
        }

        /// <summary>
        /// Gets the description of the action.
        /// </summary>
        public string Description { get; }

        /// <summary>
        /// Gets a string reprsentation of the action.
        /// </summary>
        /// <returns>A string representing the diagnostic action.</returns>
        public override string ToString()
        {
            return $"[Diagnostic Action: " +
                       $"Description='{Description}']";
        }
    }
}

using System;
using CaldaVex.Core.Collaboration.Connectors;

namespace CaldaVex.Core.FrontEnd.Agent
{
    /// <summary>
    /// Provides helper methods for asserting invariants of collaborator API data.
    /// </summary>
    public static class AgentAssertionHelper
    {
        /// <summary>
        /// Asserts that the given supported modalities are valid according to
        /// <see cref="CollaborationAssertionHelper.ValidModalities"/> and multi-party is not also supported.
        /// </summary>
        /// <param name="modalities">The modalities to assert are valid.</param>
        public static void ValidModalities(SupportedModalities modalities)
        {
            // The general modality checks run first, and only then is multiparty rejected.
            CollaborationAssertionHelper.ValidModalities(modalities);
            // Multiparty is refused even when the general validation accepts it.
            if (modalities.HasFlag(SupportedModalities.Multiparty))
            {
                throw new ArgumentException(
                    $"The given modalities '{modalities}' are not supported. Multiparty is not supported for the foundation API.");
            }
        }
    }
}

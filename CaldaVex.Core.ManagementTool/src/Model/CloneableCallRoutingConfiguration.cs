using System.Linq;

using CaldaVex.Core.Host.Data.Configuration.Media;

namespace CaldaVex.Core.ManagementTool.Model
{
    /// <summary>
    /// A wrapper for the ingestible
    /// <code>CallRoutingConfiguration</code>, with the added ability to be cloned.
    /// </summary>
    internal sealed class CloneableCallRoutingConfiguration : CallRoutingConfiguration
    {
        #region Public methods

        /// <summary>
        /// Produces a clone of this instance.
        /// </summary>
        /// <returns>A shallow copy of this instance.</returns>
        public object Clone()
        {
            // Only the IceServers list is copied. ToList makes a new list, so edits to the clone's
            // list do not change this instance's list, but the list items are shared. Any other
            // inherited members keep their default values in the copy.
            var copy = new CloneableCallRoutingConfiguration
            {
                IceServers = IceServers?.ToList()
            };
            return copy;
        }

        #endregion
    }
}

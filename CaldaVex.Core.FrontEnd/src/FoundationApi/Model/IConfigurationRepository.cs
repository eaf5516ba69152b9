using System;
using System.Collections.Generic;

namespace CaldaVex.Core.FrontEnd.FoundationApi.Model
{
    /// <summary>
    /// Lookups return null when nothing matches instead of throwing. PutConfiguration is described
    /// only as writing, so whether it also replaces an existing entry is not stated.
    /// </summary>
    public interface IConfigurationRepository<T> : IDisposable where T : AbstractConfiguration
    {
        /// <summary>
        /// Gets all of the agent configurations from a data store.
        /// </summary>
        /// <returns>The agent configurations in a data source.</returns>
        IEnumerable<T> GetAllConfigurations();


        /// <summary>
        /// Gets the configuration with the given configuration id.
        /// </summary>
        /// <param name="configurationId">The id of the configuration to find in the data source.</param>
        /// <returns>The found configuration or null if none was found.</returns>
        T GetConfiguration(string configurationId);


        /// <summary>
        /// Removes the configuration with the given configuration id from the data source.
        /// </summary>
        /// <param name="configurationId">The id of the configuration to remove from the data source.</param>
        void RemoveConfiguration(string configurationId);


        /// <summary>
        /// Writes the provided configuration to the data source.
        /// </summary>
        /// <param name="configuration">The configuration to write to the data source.</param>
        void PutConfiguration(T configuration);
    }
}

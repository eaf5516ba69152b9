namespace CaldaVex.Core.FrontEnd.UserServices.Model
{
    using System;
    using System.Collections.Generic;

    using Protocol.Model.SessionConfiguration;

    /// <summary>
    /// Supplies the current ICE server list for calls; raises ConfigurationUpdated when the list
    /// changes, so callers should read it again then instead of caching it.
    /// </summary>
    public interface IIceServerConfigurationProvider : IDisposable
    {
        /// <summary>
        /// Occurs when the underlying configuration changes.
        event EventHandler<EventArgs> ConfigurationUpdated;

        /// <summary>
        /// Retrieves an enumeration of the current ice server configurations.
        /// </summary>
        /// <returns>Returns a collection of <see cref="IceServerConfiguration"/>.</returns>

        IEnumerable<IceServerConfiguration> GetIceServerConfigurations();
    }
}

using CaldaVex.Core.Common.Data;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.SessionConfiguration;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaldaVex.Core.FrontEnd.UserServices.Session
{
    /// <summary>
    /// Implementation of <see cref="IIceServerConfigurationProvider"/> which disables the
    /// <see cref="IceServerConfigurationUpdate"/> provides.
    /// </summary>
    internal sealed class DisabledIceServerConfigurationProvider : IIceServerConfigurationProvider
    {
        /// <summary>
        /// Singleton instance of <see cref="DisabledIceServerConfigurationProvider"/>.
        /// </summary>
        public static readonly IIceServerConfigurationProvider Instance = new DisabledIceServerConfigurationProvider();


        /// <summary>
        /// <see cref="IIceServerConfigurationProvider.ConfigurationUpdated"/>
        /// </summary>
        public event EventHandler<EventArgs> ConfigurationUpdated
        {
            // Subscriptions are discarded, so handlers are never stored or called and
            // unsubscribing needs no matching add.
            add { }
            // Removing a handler that was never stored is a no-op, so callers may unsubscribe
            // freely.
            remove { }
        }

        /// <summary>
        /// <see cref="IDisposable.Dispose"/>
        /// </summary>
        public void Dispose()
        {
            // Nothing to do.
        }


        /// <summary>
        /// <see cref="IIceServerConfigurationProvider.GetIceServerConfigurations"/>
        /// </summary>
        public IEnumerable<IceServerConfiguration> GetIceServerConfigurations()
        {
            // An empty sequence rather than null lets callers enumerate the result without a null
            // check.
            return Enumerable.Empty<IceServerConfiguration>();
        }
    }
}

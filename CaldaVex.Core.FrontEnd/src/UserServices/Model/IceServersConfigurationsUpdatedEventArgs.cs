using System;
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.SessionConfiguration;

namespace CaldaVex.Core.FrontEnd.UserServices.Model
{
    /// <summary>
    ///     Provides data for the event raised when the ICE server configurations has been updated.
    /// </summary>
    public sealed class IceServersConfigurationsUpdatedEventArgs : EventArgs
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="IceServersConfigurationsUpdatedEventArgs" /> class.
        /// </summary>
        /// <param name="iceServerConfigurations">ICE server configurations to use to establish peer-to-peer connections.</param>
        public IceServersConfigurationsUpdatedEventArgs(IEnumerable<IceServerConfiguration> iceServerConfigurations)
        {
            // A null sequence is rejected, so handlers can always enumerate the configurations.
            // When there are no servers, the sequence is simply empty.
            AssertionHelper.NotNull(iceServerConfigurations, nameof(iceServerConfigurations));
            IceServerConfigurations = iceServerConfigurations;
        }

        /// <summary>
        ///     Gets the ICE server configurations to use to establish peer-to-peer connections.
        /// </summary>
        public IEnumerable<IceServerConfiguration> IceServerConfigurations { get; }
    }
}

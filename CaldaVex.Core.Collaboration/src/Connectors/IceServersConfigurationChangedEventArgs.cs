/*
 * Event data carrying the ICE servers token for a changed configuration. The constructor rejects a
 * null token, so handlers can read it without a null check.
 */
namespace CaldaVex.Core.Collaboration.Connectors
{
    using System;

    using CaldaVex.Core.Common.Runtime;

    public sealed class IceServersConfigurationChangedEventArgs : EventArgs
    {
        public IceServersConfigurationChangedEventArgs(IceServersToken iceServersToken)
        {
            AssertionHelper.NotNull(iceServersToken, nameof(iceServersToken));
            this.IceServersToken = iceServersToken;
        }

        public IceServersToken IceServersToken { get; }
    }
}

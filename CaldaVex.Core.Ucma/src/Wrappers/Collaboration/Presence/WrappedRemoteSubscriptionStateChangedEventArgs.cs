/*
 * Event data mapping each real-time address to the state change of its remote presentity
 * subscription. The dictionary must be non-null and is kept by reference. An empty dictionary is
 * accepted.
 */
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Signaling;
using System;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence
{
    public sealed class WrappedRemoteSubscriptionStateChangedEventArgs : EventArgs
    {
        #region Constructors

        public WrappedRemoteSubscriptionStateChangedEventArgs(IDictionary<WrappedRealTimeAddress, WrappedRemotePresentityStateChange> subscriptionStateChanges)
        {
            AssertionHelper.NotNull(subscriptionStateChanges, "subscriptionStateChanges");

            this.SubscriptionStateChanges = subscriptionStateChanges;
        }

        #endregion

        #region Properties

        public IDictionary<WrappedRealTimeAddress, WrappedRemotePresentityStateChange> SubscriptionStateChanges { get; }

        #endregion
    }
}

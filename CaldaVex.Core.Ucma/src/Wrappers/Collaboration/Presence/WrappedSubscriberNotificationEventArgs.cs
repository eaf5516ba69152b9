/*
 * Event data listing the subscribers in a notification. The sequence is kept unchecked and by
 * reference, so a null or lazily built sequence reaches handlers as it is.
 */
using System;
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence
{
    public class WrappedSubscriberNotificationEventArgs : EventArgs
    {
        #region Constructors

        public WrappedSubscriberNotificationEventArgs(IEnumerable<WrappedSubscriber> subscribers)
        {
            this.Subscribers = subscribers;
        }

        #endregion

        #region Properties

        public IEnumerable<WrappedSubscriber> Subscribers { get; }

        #endregion
    }
}

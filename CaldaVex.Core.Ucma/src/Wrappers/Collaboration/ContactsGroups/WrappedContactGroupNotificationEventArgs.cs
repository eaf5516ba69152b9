/*
 * Event data bundling contact and group notification items with a delta number and a flag marking
 * a full notification. Both sequences are stored by reference without null checks or copying. A
 * lazily evaluated sequence therefore runs only when a handler enumerates it.
 */
using System;
using System.Collections.Generic;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.ContactsGroups
{
    public sealed class WrappedContactGroupNotificationEventArgs : EventArgs
    {
        #region Constructors

        public WrappedContactGroupNotificationEventArgs(IEnumerable<WrappedNotificationItem<WrappedContact>> contacts, 
            IEnumerable<WrappedNotificationItem<WrappedContactGroup>> groups,
            int deltaNumber, 
            bool isFullNotification)
        {
            this.Contacts = contacts;
            this.Groups = groups;
            this.DeltaNumber = deltaNumber;
            this.IsFullNotification = isFullNotification;
        }

        #endregion 

        #region Properties

        public IEnumerable<WrappedNotificationItem<WrappedContact>> Contacts { get;  }

        public IEnumerable<WrappedNotificationItem<WrappedContactGroup>> Groups { get; }

        public int DeltaNumber { get; }

        public bool IsFullNotification { get; }

        #endregion
    }
}

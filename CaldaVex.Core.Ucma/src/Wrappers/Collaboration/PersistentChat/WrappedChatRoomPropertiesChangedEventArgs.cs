/*
 * Event data naming a chat room and a dictionary of its new property values keyed by name. Both
 * must be non-null. The dictionary is kept by reference, so later changes to it are visible to
 * handlers.
 */
using System;
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat
{
    public sealed class WrappedChatRoomPropertiesChangedEventArgs : EventArgs
    {
        #region Constructors

        public WrappedChatRoomPropertiesChangedEventArgs(Uri chatRoomUri, IDictionary<string, object> newChatRoomProperties)
        {
            AssertionHelper.NotNull(chatRoomUri, "chatRoomUri");
            AssertionHelper.NotNull(newChatRoomProperties, "newChatRoomProperties");

            this.ChatRoomUri            = chatRoomUri;
            this.NewChatRoomProperties  = newChatRoomProperties;
        }

        #endregion

        #region Properties

        public Uri ChatRoomUri { get; }

        public IDictionary<string, object> NewChatRoomProperties { get; }

        #endregion
    }
}

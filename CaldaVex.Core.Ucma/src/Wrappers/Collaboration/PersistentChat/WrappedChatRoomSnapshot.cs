using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat
{
    /// <summary>
    /// A point-in-time summary of a chat room.
    /// </summary>
    public sealed class WrappedChatRoomSnapshot
    {
        #region Constructors

        public WrappedChatRoomSnapshot(Uri chatRoomUri, string name, int numberOfParticipants, string topic, string description)
        {
            // Every string field is required non-null, so readers need not null-check them; empty
            // strings and any participant count, including negative, still pass.
            AssertionHelper.NotNull(chatRoomUri, "chatRoomUri");
            AssertionHelper.NotNull(name, "name");
            AssertionHelper.NotNull(topic, "topic");
            AssertionHelper.NotNull(description, "description");

            this.ChatRoomUri         = chatRoomUri;
            this.Name                = name;
            this.NumberOfParticipants = numberOfParticipants;
            this.Topic               = topic;
            this.Description         = description;
        }

        #endregion 

        #region Properties

        public Uri ChatRoomUri { get; }

        public string Name { get; }

        public int NumberOfParticipants { get; }

        public string Topic { get; }

        public string Description { get; }

        #endregion
    }
}

/*
 * Implements the group manager for setups with group messaging turned off. Its five events accept
 * handlers and drop them, so subscribing and unsubscribing do no harm and no handler ever runs.
 * Every group operation throws NotSupportedException: lookup by name, metadata, join, leave, send
 * and history. None of these methods is async, so callers get the exception at the call rather
 * than when awaiting. Dispose has nothing to release.
 */
namespace CaldaVex.Core.Ucma.GroupMessaging
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Collaboration.Model.Groups;
    using CaldaVex.Core.Collaboration.Model.Messages;






    internal sealed class DisabledGroupManager :
        IGroupManager
    {
        // Nothing is ever raised so a null-check isn't required.
        public event EventHandler<MessageReceivedEventArgs> MessageReceived
        {
            // Handlers are discarded rather than stored, so this manager keeps no reference to its
            // subscribers.
            add
            {
            }
            remove
            {
            }
        }

        // Nothing is ever raised so a null-check isn't required.
        public event EventHandler<GroupPropertiesChangedEventArgs> GroupPropertiesChanged
        {
            add
            {
            }
            remove
            {
            }
        }

        // Nothing is ever raised so a null-check isn't required.
        public event EventHandler<GroupParticipantChangedEventArgs> GroupParticipantsChanged
        {
            add
            {
            }
            remove
            {
            }
        }

        // Nothing is ever raised so a null-check isn't required.
        public event EventHandler<GroupParticipantPrivilegeChangedEventArgs> GroupParticipantPrivilegeChanged
        {
            add
            {
            }
            remove
            {
            }
        }

        // Nothing is ever raised so a null-check isn't required.
        public event EventHandler<GroupKickedEventArgs> GroupKicked
        {
            add
            {
            }
            remove
            {
            }
        }


        /// <summary>
        /// No name is resolved, and any input, including null, throws.
        /// </summary>
        public Task<string> GetGroupIdByNameAsync(string groupName)
        {
            throw new NotSupportedException($"Cannot get group ID as group messaging is disabled.");
        }

        public Task<IEnumerable<IGroupMetadata>> GetGroupMetadataAsync(string groupId)
        {
            throw new NotSupportedException($"Cannot get group metadata as group messaging is disabled.");
        }

        public Task<JoinGroupResult> JoinGroupAsync(string groupId)
        {
            throw new NotSupportedException($"Disabled group manager does not support this operation.");
        }

        public Task LeaveGroupAsync(string groupId)
        {
            throw new NotSupportedException($"Disabled group manager does not support this operation.");
        }

        /// <summary>
        /// Nothing is sent, and the message content and metadata are never read.
        /// </summary>
        public Task<IMessage> SendMessageAsync(string groupId, IMessageContent message, IEnumerable<IMessageMetadata> metadata)
        {
            throw new NotSupportedException($"Disabled group manager does not support this operation.");
        }

        public Task<IEnumerable<IMessage>> GetChatHistoryAsync(string groupId, int lines)
        {
            // The lines count is ignored, and no range check happens before the throw.
            throw new NotSupportedException($"Cannot retrieve chat history as group messaging is disabled.");
        }

        /// <summary>
        /// Empty because no handlers are stored and no resources are held, so calling it more than
        /// once does no harm.
        /// </summary>
        public void Dispose()
        {
        }
    }
}

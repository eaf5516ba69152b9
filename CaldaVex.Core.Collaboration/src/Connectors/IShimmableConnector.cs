using System;
using JetBrains.Annotations;
using CaldaVex.Core.Collaboration.Model.Invitations;
using CaldaVex.Core.Collaboration.Model.Messages;

namespace CaldaVex.Core.Collaboration.Connectors
{
    /// <summary>
    ///     Defines an interface for a connector which can be wrapped by shims.
    /// </summary>
    public interface IShimmableConnector : IConnector, IDisposable
    {
        /// <summary>
        ///     Gets the identifier of the local user.
        /// </summary>
        string LocalUserId { get; }

        /// <summary>
        ///     Gets the prefix of group identifiers.
        /// </summary>
        string GroupIdPrefix { get; }

        /// <summary>
        ///     Gets the prefix of user identifiers.
        /// </summary>
        string UserIdPrefix { get; }

        /// <summary>
        ///     Gets the group message ID for the specified message identifier and timestamp.
        /// </summary>
        /// <param name="messageId">The message identifier.</param>
        /// <param name="timestamp">The message timestamp.</param>
        /// <returns>The group message ID.</returns>
        [NotNull]
        IMessageId GetGroupMessageId(long messageId, DateTimeOffset timestamp);

        /// <summary>
        ///     Gets the invitation ID for the specified invitation identifier.
        /// </summary>
        /// <param name="invitationId">The invitation identifier.</param>
        /// <returns>The invitation ID.</returns>
        [NotNull]
        IInvitationId GetInvitationId(int invitationId);

        /// <summary>
        ///     Gets the unique numeric identifier of the message ID.
        /// </summary>
        /// <param name="messageId">The message ID.</param>
        /// <returns>The unique numeric identifier.</returns>
        long GetUniqueMessageId([NotNull] IMessageId messageId);

        /// <summary>
        ///     Gets the timestamp of the message ID.
        /// </summary>
        /// <param name="messageId">The message ID.</param>
        /// <returns>The timestamp.</returns>
        DateTimeOffset GetTimestamp([NotNull] IMessageId messageId);

        /// <summary>
        ///     Gets the unique numeric identifier of the invitation ID.
        /// </summary>
        /// <param name="invitationId">The invitation ID.</param>
        /// <returns>The unique numeric identifier.</returns>
        int GetUniqueInvitationId([NotNull] IInvitationId invitationId);
    }
}

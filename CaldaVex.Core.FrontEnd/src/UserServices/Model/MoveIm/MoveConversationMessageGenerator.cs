namespace CaldaVex.Core.FrontEnd.UserServices.Model.MoveIm
{
    using System.Collections.Generic;
    using System.Globalization;
    using CaldaVex.Core.Collaboration.Model.Messages;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.FrontEnd.UserServices.Model.Groups;
    using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;
    using CaldaVex.Core.FrontEnd.UserServices.Model.Users;

    /// <summary>
    /// Builds the texts of a moved conversation. Each moved message becomes a section naming its
    /// sender and time followed by the message itself; a story is titled after the sender of its
    /// first message; the notice links to the group. A user or group the models do not know is
    /// named by its ID.
    /// </summary>
    internal sealed class MoveConversationMessageGenerator : IMoveConversationMessageGenerator
    {
        private readonly IUserModelCollection usersModel;
        private readonly IGroupModelCollection groupsModel;
        private readonly IMessageSnippetGenerator messageSnippetGenerator;

        /// <summary>
        /// Initializes a new instance of the <see cref="MoveConversationMessageGenerator"/> class.
        /// </summary>
        /// <param name="usersModel">The users, for the senders' display names.</param>
        /// <param name="groupsModel">The groups, for the name of the target group.</param>
        /// <param name="messageSnippetGenerator">Renders messages whose content has no body as text.</param>
        public MoveConversationMessageGenerator(IUserModelCollection usersModel, IGroupModelCollection groupsModel, IMessageSnippetGenerator messageSnippetGenerator)
        {
            AssertionHelper.NotNull(usersModel, nameof(usersModel));
            AssertionHelper.NotNull(groupsModel, nameof(groupsModel));
            AssertionHelper.NotNull(messageSnippetGenerator, nameof(messageSnippetGenerator));

            this.usersModel = usersModel;
            this.groupsModel = groupsModel;
            this.messageSnippetGenerator = messageSnippetGenerator;
        }

        /// <inheritdoc />
        public IEnumerable<IMessagePart> GenerateMovedMessageNotification(string groupId)
        {
            AssertionHelper.NotNull(groupId, nameof(groupId));

            var groupName = this.groupsModel.HasModel(groupId) ? this.groupsModel.GetModel(groupId).Name ?? groupId : groupId;
            return new IMessagePart[]
            {
                new PlainTextMessagePart("This conversation has been moved to "),
                new GroupLinkMessagePart(groupName, groupId),
                new PlainTextMessagePart("."),
            };
        }

        /// <inheritdoc />
        public IEnumerable<IMessagePart> GenerateMovedMessageSection(IMessage message)
        {
            AssertionHelper.NotNull(message, nameof(message));

            var parts = new List<IMessagePart>
            {
                new PlainTextMessagePart(string.Format(CultureInfo.InvariantCulture, "{0} ({1:u}): ", this.GetDisplayName(message.SenderId), message.Timestamp)),
            };
            if (message.Content?.Body != null)
            {
                parts.AddRange(message.Content.Body);
            }
            else
            {
                parts.Add(new PlainTextMessagePart(this.messageSnippetGenerator.GenerateSnippet(message)));
            }

            parts.Add(new PlainTextMessagePart("\n"));
            return parts;
        }

        /// <inheritdoc />
        public string GeneratedMovedMessageSubject(IMessage message)
        {
            AssertionHelper.NotNull(message, nameof(message));

            return "Conversation with " + this.GetDisplayName(message.SenderId);
        }

        private string GetDisplayName(string userId)
        {
            if (userId == null)
            {
                return string.Empty;
            }

            return this.usersModel.UserExists(userId) ? this.usersModel.GetModel(userId).DisplayName ?? userId : userId;
        }
    }
}

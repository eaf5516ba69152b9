namespace CaldaVex.Core.FrontEnd.UserServices.Session
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Core.Common;
    using Core.Common.Logging;
    using Core.Common.Runtime;
    using Core.Common.Utilities;
    using Model;
    using Model.GroupParticipants;
    using Model.Groups;
    using Model.Users;
    using Protocol.Model.Conversation;

    /// <summary>
    /// <see cref="ISendableMentionsProvider"/>
    /// This class is thread-safe.
    /// </summary>
    internal sealed class SendableMentionsProvider : ISendableMentionsProvider, IDisposable
    {
        /// <summary>The groups model.</summary>
        private readonly IGroupModelCollection groupsModel;

        /// <summary>The group participants model collection.</summary>
        private readonly IGroupParticipantsModelCollection groupParticipantsModelCollection;

        /// <summary>The user info manager.</summary>
        private readonly IUserInfoManager userInfoManager;

        /// <summary>The users model.</summary>
        private readonly IUserModelCollection usersModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="SendableMentionsProvider"/> class.
        /// </summary>
        /// <param name="groupsModel">The groups model.</param>
        /// <param name="groupParticipantsModelCollection">The group participants model collection.</param>
        /// <param name="usersModel">The users model.</param>
        /// <param name="userInfoManager">The user info manager.</param>
        public SendableMentionsProvider(IGroupModelCollection groupsModel, IGroupParticipantsModelCollection groupParticipantsModelCollection, IUserModelCollection usersModel, IUserInfoManager userInfoManager)
        {
            AssertionHelper.NotNull(groupsModel, nameof(groupsModel));
            AssertionHelper.NotNull(groupParticipantsModelCollection, nameof(groupParticipantsModelCollection));
            AssertionHelper.NotNull(usersModel, nameof(usersModel));
            AssertionHelper.NotNull(userInfoManager, nameof(userInfoManager));

            this.groupsModel = groupsModel;
            this.groupParticipantsModelCollection = groupParticipantsModelCollection;
            this.userInfoManager = userInfoManager;
            this.usersModel = usersModel;

            // Every participant added to any group triggers a user info request. Dispose removes
            // this handler, so the provider must be disposed to stop receiving these events.
            this.groupParticipantsModelCollection.GroupParticipantAdded += this.OnGroupParticipantAdded;
        }

        /// <summary>
        /// Searches the given group's users matching the given search term, including the group's aliases. The search looks only for the start of the displayed name
        /// or the start of one of the aliases. If the given chat ID is not a group chat, then this search will return empty results. The result can contain instances
        /// of <see cref="SendableMention.GroupAll"/>.
        /// </summary>
        /// <param name="chatId">The ID of the chat.</param>
        /// <param name="searchTerm">The search term.</param>
        /// <returns>The matching sendable mentions.</returns>
        public IEnumerable<SendableMention> GetMentions(string chatId, string searchTerm)
        {
            AssertionHelper.NotNull(chatId, nameof(chatId));
            AssertionHelper.NotNull(searchTerm, nameof(searchTerm));

            try
            {
                // Only group chats have a group model. Any other chat ID yields an empty result.
                if (!this.groupsModel.HasModel(chatId))
                {
                    Logger.Verbose("Returning empty search results for mentions search in chat '{0}' for term '{1}' as the chat is not a group.", chatId, searchTerm);

                    return Enumerable.Empty<SendableMention>();
                }

                var matchingMentions = new List<SendableMention>();
                var participants = this.groupParticipantsModelCollection.GetParticipants(chatId);
                // The participant list and the participant model are both read for the same chat.
                // Aliases come from the model.
                var participantsModel = this.groupParticipantsModelCollection.GetModel(chatId);

                Logger.Verbose("Processing mentions search in group '{0}' for term '{1}' by matching '{2}' users.", chatId, searchTerm, participants.Count());
                foreach (var participantId in participants)
                {
                    // Every participant ID is looked up in the users model, which is expected to
                    // hold a model for each one.
                    var displayName = this.usersModel.GetModel(participantId).DisplayName;

                    // A participant without a display name is left out entirely, even if its alias
                    // would match.
                    if (displayName is null)
                    {
                        continue;
                    }

                    // The alias may be null or empty. IsMatch returns false for such a value
                    // instead of throwing.
                    var alias = participantsModel.GetAlias(participantId);
                    // A participant is added at most once, whether the name, the alias or both
                    // match. The mention carries both values.
                    if (IsMatch(displayName, searchTerm) || IsMatch(alias, searchTerm))
                    {
                        matchingMentions.Add(new SendableMention(participantId, displayName, alias));
                    }
                }

                Logger.Verbose("Returning '{0}' search results for mentions search in group '{1}' for term '{2}' from total '{3}' users.", matchingMentions.Count, chatId, searchTerm, participants.Count());
                return matchingMentions;
            }
            catch (InvalidModelStateException e)
            {
                Logger.Error("Failed to process mentions search request for group '{0}' and term '{1}' because an invalid model state was detected. See the exception for details.", e, chatId, searchTerm);

                return Enumerable.Empty<SendableMention>();
            }
        }

        /// <inheritdoc />
        public void Dispose() => this.groupParticipantsModelCollection.GroupParticipantAdded -= this.OnGroupParticipantAdded;

        /// <summary>
        /// This is a culture-invariant prefix test that ignores case and symbols such as spaces and
        /// punctuation. For example, "jsm" matches "J. Smith". An empty search term is a prefix of
        /// any non-empty value, so it matches every participant that has a name.
        /// </summary>
        private static bool IsMatch(string value, string searchTerm)
        {
            var compareInfo = CultureInfo.InvariantCulture.CompareInfo;

            return !string.IsNullOrEmpty(value) && compareInfo.IsPrefix(value, searchTerm, CompareOptions.IgnoreCase | CompareOptions.IgnoreSymbols);
        }

        /// <summary>
        /// The user info for the newly added participant is requested, so that the users model can
        /// hold the newcomer's details for later mention searches.
        /// </summary>
        private void OnGroupParticipantAdded(object sender, GroupParticipantAddedEventArgs groupParticipantAddedEventArgs) => this.userInfoManager.GetUserInfo(groupParticipantAddedEventArgs.ParticipantId.ToEnumerable());
    }
}

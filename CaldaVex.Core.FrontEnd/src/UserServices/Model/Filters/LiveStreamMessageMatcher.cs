using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Model.Favorites;
using CaldaVex.Core.FrontEnd.UserServices.Model.Groups;
using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Filters
{
    /// <summary>
    ///     Provides a message matcher that matches messages from all conversations that are not groups and from groups that are currently favorites.
    /// </summary>
    internal sealed class LiveStreamMessageMatcher : IMessageMatcher
    {
        /// <summary>
        ///     The favorites model.
        /// </summary>
        private readonly IFavoritesModel favoritesModel;

        /// <summary>
        ///     The groups model.
        /// </summary>
        private readonly IGroupModelCollection groupsModel;

        /// <summary>
        ///     Initializes a new instance of the <see cref="LiveStreamMessageMatcher" /> class.
        /// </summary>
        /// <param name="favoritesModel"> The favorites model. </param>
        /// <param name="groupsModel"> The group model collection. </param>
        public LiveStreamMessageMatcher(
            IFavoritesModel favoritesModel,
            IGroupModelCollection groupsModel)
        {
            AssertionHelper.NotNull(favoritesModel, "favoritesModel");
            AssertionHelper.NotNull(groupsModel, "groupsModel");

            this.favoritesModel = favoritesModel;
            this.groupsModel = groupsModel;

            // Each change to the chat favourites is passed on as Reconfigured. Filter models react
            // by rebuilding their history.
            this.favoritesModel.ChatFavoritesUpdated += OnChatFavoritesUpdated;
        }

        /// <summary>
        ///     Event raised when matcher is reconfigured.
        /// </summary>
        public event EventHandler<EventArgs> Reconfigured;

        /// <summary>
        ///     Disposes the matcher.
        /// </summary>
        public void Dispose()
        {
            favoritesModel.ChatFavoritesUpdated -= OnChatFavoritesUpdated;
        }

        /// <summary>
        ///     Determines whether the specified conversation id matches.
        /// </summary>
        /// <param name="conversationId"> The conversation id. </param>
        /// <param name="message"> The message. </param>
        /// <returns> </returns>
        public bool IsMatch(string conversationId, ConversationMessageItem message)
        {
            AssertionHelper.NotNull(conversationId, "conversationId");
            AssertionHelper.NotNull(message, "message");

            // The message itself is not inspected. Matching depends only on the conversation.
            return IsMatch(conversationId);
        }

        /// <summary>
        ///     Determines whether the specified conversation matches.
        /// </summary>
        /// <param name="conversationId"> The conversation id. </param>
        /// <returns> </returns>
        public bool IsMatch(string conversationId)
        {
            AssertionHelper.NotNull(conversationId, "conversationId");

            // A conversation unknown to the groups model counts as a one-to-one chat and always
            // matches. A group matches only if it is a favourite and its state is not internal.
            return !groupsModel.HasModel(conversationId)
                // It is a chat
                 || (favoritesModel.IsFavorite(conversationId)
                 && !groupsModel.GetModel(conversationId).State.IsInternalGroupState());
        }

        /// <summary>
        ///     Replies to the chat favorites updated event of the favorites model.
        /// </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="favoritesUpdatedEventArgs"> The <see cref="FavoritesUpdatedEventArgs" /> instance containing the event data. </param>
        private void OnChatFavoritesUpdated(object sender, FavoritesUpdatedEventArgs favoritesUpdatedEventArgs)
        {
            // Group state changes raise no event here, so a filter is only re-evaluated when
            // favourites change.
            EventUtilities.SafeRaise(this, ref Reconfigured, EventArgs.Empty);
        }
    }
}

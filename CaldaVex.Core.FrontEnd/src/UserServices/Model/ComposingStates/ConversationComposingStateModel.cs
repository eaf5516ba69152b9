using System;
using System.Collections.Generic;
using System.Linq;

using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.ComposingStates
{
    /// <summary>
    /// A model of the composing users for a specific conversation.
    /// </summary>
    internal sealed class ConversationComposingStateModel : IConversationComposingStateModel
    {
        #region Fields

        private readonly IConnector connector;
        private readonly string connectorConversationId;
        /// <summary>
        /// Each user is held at most once; the set's comparer decides what counts as the same user.
        /// </summary>
        private readonly HashSet<string> composingUserIds;
        private readonly DisposalFlag disposalFlag = new DisposalFlag("ConversationComposingStateModel");

        #endregion

        #region Construction

        /// <summary>
        /// Initializes an instance of the ConversationComposingStateModel class.
        /// </summary>
        /// <param name="conversationId">
        /// The unique identifier of the conversation for which this model represents.
        /// </param>
        /// <param name="connectorConversationId">
        /// The connector specific unique identifier of the conversation for which this model represents.
        /// </param>
        /// <param name="connector">
        /// The connector used to communicate with external services.
        /// </param>
        public ConversationComposingStateModel(string conversationId,
                                               string connectorConversationId,
                                               IConnector connector)
        {
            AssertionHelper.NotNullOrEmpty(conversationId, "conversationId");
            // A failure on this check reports the parameter name "conversationId".
            AssertionHelper.NotNullOrEmpty(connectorConversationId, "conversationId");
            AssertionHelper.NotNull(connector, "connector");

            this.connector = connector;
            ConversationId = conversationId;
            this.connectorConversationId = connectorConversationId;

            // User identifiers differing only in case count as the same user, so a second add with
            // different casing is ignored.
            this.composingUserIds = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // Every instance listens to all composing changes from the shared connector and
            // filters by conversation in the handler; Dispose must unsubscribe or the connector
            // keeps the model alive.
            this.connector.ComposingStateChanged += OnComposingStateChanged;
        }

        #endregion

        #region IConversationComposingStateModel Members

        /// <summary>
        /// Occurs when a user is added to the users who are currently composing a message in
        /// the conversation.
        /// </summary>
        public event EventHandler<ComposingUserChangedEventArgs> ComposingUserAdded;

        /// <summary>
        /// Occurs when a user is removed from the users who are currently composing a message in
        /// the conversation.
        /// </summary>
        public event EventHandler<ComposingUserChangedEventArgs> ComposingUserRemoved;

        /// <summary>
        /// Gets the unique identifier of the conversation for which this model represents.
        /// </summary>
        /// <remarks>
        ///  This value is used by connectors to deal in a consistent set of conversation identifiers.
        /// </remarks>
        public string ConversationId { get; }

        /// <summary>
        /// Gets the unique identifiers of the users who are currently composing messages in
        /// this conversation.
        /// </summary>
        /// <returns>
        /// The unique identifiers for then users that are currently composing a message in this conversation.
        /// </returns>
        public IEnumerable<string> ComposingUsers => composingUserIds.ToList();

        /// <summary>
        /// Determines if the specified user is composing a message in this conversation.
        /// </summary>
        /// <param name="userId">The unique identifier of the user to check.</param>
        /// <returns>
        /// <c>True</c> if the user is currently composing a message in this conversation, <c>false</c> otherwise.
        /// </returns>
        public bool IsComposingUser(string userId)
        {
            AssertionHelper.NotNullOrEmpty(userId, "userId");
            // Checks for disposal only after the argument check, so a bad argument fails first
            // even on a disposed model.
            this.disposalFlag.AssertNotDisposed("get is composing user");

            return composingUserIds.Contains(userId);
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Cleans up resources used by the instance.
        /// </summary>
        public void Dispose()
        {
            // TrySet makes Dispose run once; later calls return without unsubscribing again.
            if (!disposalFlag.TrySet())
            {
                return;
            }

            connector.ComposingStateChanged -= OnComposingStateChanged;
        }

        #endregion

        #region API Event Handling

        /// <summary>
        /// Events for other conversations reach every model and are dropped by the identifier test
        /// below.
        /// </summary>
        private void OnComposingStateChanged(object sender, ComposingStateChangedEventArgs composingStateChangedEventArgs)
        {
            // The connector's chat identifier is matched exactly, including case, while user
            // identifiers ignore case.
            if (!string.Equals(connectorConversationId, composingStateChangedEventArgs.ChatId, StringComparison.Ordinal))
            {
                return;
            }

            string userId = composingStateChangedEventArgs.UserId;
            bool isComposing = composingStateChangedEventArgs.IsComposing;

            Logger.Verbose("Handling composing state changed for user '{0}' in conversation '{1}' with new state '{2}' by updating the model.", userId, ConversationId, isComposing);

            if (isComposing)
            {
                AddComposingUser(userId);
            }
            else
            {
                // Each state change is passed on as one add or remove; repeats are dropped below,
                // so events fire only on a real change.
                RemoveComposingUser(userId);
            }
        }

        #endregion

        #region Methods

        private void AddComposingUser(string userId)
        {
            AssertionHelper.NotNullOrEmpty(userId, "userId");

            // A repeated "is composing" notice for a user already in the set raises no second
            // event.
            if (composingUserIds.Contains(userId))
            {
                Logger.Verbose("Abandoning adding composing user '{0}' to conversation '{1}' as the user is already marked as composing.", userId, ConversationId);
                return;
            }

            Logger.Verbose("Adding a new composing user with ID '{0}' to conversation '{1}'", userId, ConversationId);

            // The set is changed before the event is raised, so handlers see the new membership.
            composingUserIds.Add(userId);
            ComposingUserAdded.SafeRaise(this, new ComposingUserChangedEventArgs(userId));
        }

        private void RemoveComposingUser(string userId)
        {
            AssertionHelper.NotNullOrEmpty(userId, "userId");

            // A "stopped composing" notice for a user not in the set is ignored.
            if (!composingUserIds.Contains(userId))
            {
                Logger.Verbose("Abandoning removing composing user '{0}' from conversation '{1}' as the user was not marked as composing.", userId, ConversationId);
                return;
            }

            Logger.Verbose("Removing a composing user with ID '{0}' from conversation '{1}'.", userId, ConversationId);

            // The user is removed before the event is raised, so IsComposingUser already returns
            // false inside handlers.
            composingUserIds.Remove(userId);
            ComposingUserRemoved.SafeRaise(this, new ComposingUserChangedEventArgs(userId));
        }

        #endregion
    }
}

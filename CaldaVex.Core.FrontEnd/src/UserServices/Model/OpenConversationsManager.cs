using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;
using CaldaVex.Core.FrontEnd.UserServices.Model.PrivateChats;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;

namespace CaldaVex.Core.FrontEnd.UserServices.Model
{
    /// <summary>
    /// Manages the open conversations preference by listening to conversation events which cause a conversation to be
    /// opened or closed and persists and loads open conversations preferences from the preferences saver/loader.
    /// </summary>
    internal sealed class OpenConversationsManager : IOpenConversationsManager
    {
        private readonly IPrivateChatStateModelCollection privateChatStateModelCollection;
        private readonly IConversationMessagesModelCollection conversationMessagesModelCollection;
        private readonly IUserModelCollection userModelCollection;
        private readonly IPreferencesPackageLoader<OpenConversationsPreferencesPackage> preferencesPackageLoader;
        private readonly IPreferencesSaver<OpenConversationsPreferencesPackage> preferencesPackageSaver;
        /// <summary>
        /// Holds IDs compared without regard to case, so "Abc" and "abc" count as one conversation
        /// and are saved only once.
        /// </summary>
        private readonly ISet<string> openConversationIds;

        /// <summary>
        /// Starts true so the first sent or received message replaces whatever was restored at
        /// start-up instead of adding to it.
        /// </summary>
        private bool isFirstActiveConversation = true;

        /// <summary>
        /// Creates an instantiation of an OpenConversationsManager.
        /// </summary>
        /// <param name="privateChatStateModelCollection">
        /// The <see cref="IPrivateChatStateModelCollection" />.
        /// </param>
        /// <param name="conversationMessagesModelCollection">
        /// The <see cref="IConversationMessagesModelCollection" />.
        /// </param>
        /// <param name="preferencesPackageLoader">
        /// The <see cref="IPreferencesPackageLoader<T>" />.
        /// </param>
        /// <param name="preferencesPackageSaver">
        /// The <see cref="IPreferencesSaver<T>" />.
        /// </param>
        /// <param name="userModelCollection">
        /// The <see cref="IUserModelCollection" />.
        /// </param>
        public OpenConversationsManager(
            IPrivateChatStateModelCollection privateChatStateModelCollection,
            IConversationMessagesModelCollection conversationMessagesModelCollection,
            IPreferencesPackageLoader<OpenConversationsPreferencesPackage> preferencesPackageLoader,
            IPreferencesSaver<OpenConversationsPreferencesPackage> preferencesPackageSaver,
            IUserModelCollection userModelCollection)
        {
            AssertionHelper.NotNull(privateChatStateModelCollection, "privateChatStateModelCollection");
            AssertionHelper.NotNull(conversationMessagesModelCollection, "conversationMessagesModelCollection");
            AssertionHelper.NotNull(preferencesPackageLoader, "preferencesPackageLoader");
            AssertionHelper.NotNull(preferencesPackageSaver, "preferencesPackageSaver");
            AssertionHelper.NotNull(userModelCollection, "userModelCollection");

            this.privateChatStateModelCollection = privateChatStateModelCollection;
            this.conversationMessagesModelCollection = conversationMessagesModelCollection;
            this.preferencesPackageLoader = preferencesPackageLoader;
            this.preferencesPackageSaver = preferencesPackageSaver;
            this.userModelCollection = userModelCollection;

            // The comparer must match the one the restored IDs were saved under, or duplicates
            // differing only in case would reach the preferences package.
            openConversationIds = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            // Subscribed here rather than in InitializeAsync, so events raised while loading
            // already update the set.
            this.privateChatStateModelCollection.ModelRemoved += OnPrivateChatStateModelRemoved;
            this.privateChatStateModelCollection.PrivateChatStateChanged += OnPrivateChatStateModelStateChanged;
            this.conversationMessagesModelCollection.MessagesChanged += OnMessagesChanged;
        }

        /// <summary>
        /// Disposes the instance and any resources that it may be holding.
        /// </summary>
        public void Dispose()
        {
            privateChatStateModelCollection.ModelRemoved -= OnPrivateChatStateModelRemoved;
            privateChatStateModelCollection.PrivateChatStateChanged -= OnPrivateChatStateModelStateChanged;
            conversationMessagesModelCollection.MessagesChanged -= OnMessagesChanged;

            // Disposing the saver after unsubscribing means no handler can schedule a save on a
            // disposed saver; callers wanting pending writes kept must await
            // SavePendingUpdatesAsync first.
            preferencesPackageSaver.Dispose();
        }

        /// <summary>
        /// Initializes the model from the preferences package loaded from the preferences file.
        /// </summary>
        public async Task InitializeAsync()
        {
            var preferencesPackage = await preferencesPackageLoader.LoadPackageAsync();

            // If this was the first ever start of the application then there will be no package and nothing to do. 
            if (preferencesPackage == null)
            {
                return;
            }

            // If there was an open conversations configuration then restore the conversations
            foreach (var id in preferencesPackage.OpenConversationIds)
            {
                // Add the id to the open conversations, avoid adding the same id twice
                openConversationIds.Add(id);

                // The user model is added before the chat model so the chat opened just below has
                // a user to refer to.
                if (!userModelCollection.HasModel(id))
                {
                    Logger.Verbose("Handling loading of existing open conversation '{0}' by adding user model as no user model currently exists.", id);
                    userModelCollection.AddUser(id);
                }
                else
                {
                    Logger.Verbose("Skipping adding user before handling existing open conversation '{0}' as a user model already exists.", id);
                }

                if (!privateChatStateModelCollection.HasModel(id))
                {
                    Logger.Verbose("Handling loading existing open conversation '{0}' by adding and opening chat as no private chat model exists.", id);
                    privateChatStateModelCollection.AddPrivateChatStateModel(id);
                    // Opening the chat happens only for models created here; an existing model
                    // keeps whatever state it already has.
                    privateChatStateModelCollection.GetModel(id).OpenChat();
                }
                else
                {
                    Logger.Verbose("Handling loading existing open conversation '{0}' by taking no action as the private chat model already exists.", id);
                }                
            }
        }

        /// <summary>
        /// Writes a the set of open conversations to the preferences package saver, guaranteeing no pending updates
        /// remain unwritten by the time the <see cref="OpenConversationsManager" /> is disposed.
        /// </summary>
        /// <inheritdoc />
        public Task SavePendingUpdatesAsync()
        {
            return preferencesPackageSaver.FlushAsync();
        }

        /// <summary>
        /// Handles the private chat state changed event by removing conversations which have stopped from the open conversations preferences.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="privateChatStateChangedEventArgs">
        /// The <see cref="PrivateChatStateChangedEventArgs" />.
        /// </param>
        private void OnPrivateChatStateModelStateChanged(object sender, PrivateChatStateChangedEventArgs privateChatStateChangedEventArgs)
        {
            // Only interested in when the chat model entered the idle state from established as this indicates that the
            // chat was closed by the remote party
            if (privateChatStateChangedEventArgs.PreviousChatState != PrivateChatState.Established ||
                privateChatStateChangedEventArgs.PrivateChatState != PrivateChatState.Idle)
            {
                return;
            }

            var id = privateChatStateChangedEventArgs.Id;
            Logger.Verbose("Handling update of private chat state model '{0}' state from established to idle by removing it from open conversations and scheduling saving preferences", id);

            // A false result means the conversation was never tracked, so no save is scheduled for
            // an unchanged set.
            if (!openConversationIds.Remove(id))
            {
                return;
            }

            // ToList takes a snapshot so later changes to the live set do not alter a package
            // already queued for saving.
            preferencesPackageSaver.SchedulePreferencesSave(new OpenConversationsPreferencesPackage(openConversationIds.ToList()));
        }

        /// <summary>
        /// Handles the private chat state model being removed by removing conversations which have been removed from the open conversations preferences.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="changedEventArgs">
        /// The <see cref="ModelChangedEventArgs" />.
        /// </param>
        private void OnPrivateChatStateModelRemoved(object sender, ModelChangedEventArgs changedEventArgs)
        {
            // Remove returns false for unknown IDs, which keeps removals of never-opened chats
            // from writing the preferences again.
            if (!openConversationIds.Remove(changedEventArgs.ModelId))
            {
                Logger.Verbose("Handling removal of private chat state model with ID '{0}' by taking no action as the conversation is not open", changedEventArgs.ModelId);
                return;
            }

            Logger.Verbose("Handling removal of private chat state model with ID '{0}' by removing it from open conversations and scheduling saving preferences", changedEventArgs.ModelId);
            preferencesPackageSaver.SchedulePreferencesSave(new OpenConversationsPreferencesPackage(openConversationIds.ToList()));
        }

        /// <summary>
        /// Handles messages sent or received events by adding a conversation to the open conversations preferences.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="MessagesChangedEventArgs{T}" />.
        /// </param>
        private void OnMessagesChanged(object sender, MessagesChangedEventArgs<ConversationMessageItem> e)
        {
            // Only interested in message sent or message received events
            if (!privateChatStateModelCollection.HasModel(e.ModelId) ||
                (e.ChangeReason != MessagesChangeReason.MessagesReceived &&
                e.ChangeReason != MessagesChangeReason.MessagesSent))
            {
                return;
            }

            // Restored conversations are dropped at the first activity, so the saved set only ever
            // reflects conversations active in this session. For example, restoring {a, b} and
            // then receiving a message on c saves {c}.
            if (isFirstActiveConversation)
            {
                Logger.Verbose("Handling first active conversation with ID '{0}' by clearing previously loaded open conversations", e.ModelId);
                openConversationIds.Clear();
                isFirstActiveConversation = false;
            }
            
            // Add returns false for an ID already present (case ignored), and then no save is
            // scheduled.
            if (!openConversationIds.Add(e.ModelId))
            {
                Logger.Verbose("Handling {0} on model with ID '{1}' by taking no action as the conversation is already open", e.ChangeReason == MessagesChangeReason.MessagesReceived ? "messages received" : "messages sent", e.ModelId);
                return;
            }

            Logger.Verbose("Handling {0} on model with ID '{1}' by adding it to the open conversations and scheduling saving preferences", e.ChangeReason == MessagesChangeReason.MessagesReceived ? "messages received" : "messages sent", e.ModelId);
            preferencesPackageSaver.SchedulePreferencesSave(new OpenConversationsPreferencesPackage(openConversationIds.ToList()));
        }
    }
}

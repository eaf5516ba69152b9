using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Throttling;
using CaldaVex.Core.FrontEnd.Compatibility.Model;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Events;
using CaldaVex.Core.FrontEnd.Compatibility.Model.FileTransfer;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Tree;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;

namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors.Throttling
{
    /// <summary>
    /// A connector that wraps another connector and throttles operations with the associated throttle policies.
    /// </summary>
    /// <seealso cref="CaldaVex.Core.FrontEnd.Compatibility.Connectors.Throttling.IThrottlingConnector" />
    /// <threadsafety static="true" instance="true" />
    /// <remarks>
    /// Appropriate disposal of the original <see cref="T:CaldaVex.Core.FrontEnd.Compatibility.Connectors.IConnector" /> passed in, 
    /// as well as any <see cref="T:CaldaVex.Core.Common.Throttling.IThrottlePolicy" /> instances provided to the 
    /// <see cref="P:CaldaVex.Core.FrontEnd.Compatibility.Connectors.Throttling.ThrottlingConnector.TargetedMessagePolicy" />, 
    /// <see cref="P:CaldaVex.Core.FrontEnd.Compatibility.Connectors.Throttling.ThrottlingConnector.UntargetedMessagePolicy" />, 
    /// <see cref="P:CaldaVex.Core.FrontEnd.Compatibility.Connectors.Throttling.ThrottlingConnector.FileUploadPolicy" />, 
    /// <see cref="P:CaldaVex.Core.FrontEnd.Compatibility.Connectors.Throttling.ThrottlingConnector.JoinedGroupsPolicy" />
    /// or <see cref="P:CaldaVex.Core.FrontEnd.Compatibility.Connectors.Throttling.ThrottlingConnector.UserPresenceSubscriptionsPolicy" /> 
    /// properties is the responsibility of the caller.
    /// </remarks>
    public sealed class ThrottlingConnector : AbstractDecoratorConnector, IThrottlingConnector
    {
        /// <summary>
        /// Used only on a successful log on, to learn which groups and contacts the underlying
        /// connector joins and subscribes to by itself, so their throttle slots can be tracked.
        /// </summary>
        private readonly IDockTraverser dockTraverser;
        /// <summary>
        /// Keyed by user identifier, ignoring case. A null value marks a user that is subscribed or
        /// being subscribed but holds no throttle slot, either because no policy was set or because
        /// the policy returned no operation.
        /// </summary>
        private readonly ConcurrentDictionary<string, IThrottlePolicyOperation> subscribedUserEndOperations;
        /// <summary>
        /// Keyed by group identifier, ignoring case. As with users, a null value means the entry
        /// only blocks duplicate joins and there is nothing to end when the group is left.
        /// </summary>
        private readonly ConcurrentDictionary<string, IThrottlePolicyOperation> joinedGroupEndOperations;
        private readonly ISimpleAsyncOperationBuffer asyncOperationBuffer;
        private volatile IUntargetedThrottlePolicy untargetedMessagePolicy;
        private volatile ITargetedThrottlePolicy targetedMessagePolicy;
        private volatile IUntargetedThrottlePolicy fileUploadPolicy;
        private volatile IUntargetedThrottlePolicy joinedGroupsPolicy;
        private volatile IUntargetedThrottlePolicy userPresenceSubscriptionsPolicy;
        /// <summary>
        /// Recorded by LogOn and read when the log on success event arrives, because that is when
        /// auto-joined groups and subscribed users have to be charged against the policies.
        /// </summary>
        private volatile bool autoSubcribingGroupsAndUsers;

        /// <summary>
        /// Initializes a new instance of the <see cref="ThrottlingConnector" /> class.
        /// </summary>
        /// <param name="connector">The connector.</param>
        /// <param name="dockTraverser">The dock traverser used to determine groups when logging on.</param>
        /// <param name="asyncOperationBuffer">The asynchronous operation buffer used to place restrictions on file transfer operations.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if the <paramref name="connector" /> is <see langword="null" />.</exception>
        public ThrottlingConnector(IConnector connector, IDockTraverser dockTraverser, ISimpleAsyncOperationBuffer asyncOperationBuffer) : base(connector)
        {
            AssertionHelper.NotNull(dockTraverser, "dockTraverser");
            AssertionHelper.NotNull(asyncOperationBuffer, "asyncOperationBuffer");

            this.dockTraverser = dockTraverser;
            this.asyncOperationBuffer = asyncOperationBuffer;
            // Ignoring case makes 'Abc' and 'abc' one subscription, so the same user cannot take
            // two slots by differing only in case.
            subscribedUserEndOperations = new ConcurrentDictionary<string, IThrottlePolicyOperation>(StringComparer.OrdinalIgnoreCase);
            joinedGroupEndOperations = new ConcurrentDictionary<string, IThrottlePolicyOperation>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Gets or sets the untargeted message throttle policy, which restricts the amount of untargeted messages that can be sent within a certain time period.
        /// </summary>
        /// <value>The untargeted throttle policy.</value>
        /// <remarks>
        /// If this is <see langword="null" />, no throttling of untargeted messages will be performed.
        /// </remarks>
        public IUntargetedThrottlePolicy UntargetedMessagePolicy
        {
            get
            {
                return untargetedMessagePolicy;
            }
            set
            {
                untargetedMessagePolicy = value;
                // The new policy applies only to later calls. Operations already begun under the
                // old policy stay in the dictionaries and are ended on that old policy.
                LogPolicyChange("Untargeted Message", value);
            }
        }

        /// <summary>
        /// Gets or sets the targeted message throttle policy, which restricts the amount of targeted that can be sent within a certain time period.
        /// </summary>
        /// <value>The targeted throttle policy.</value>
        /// <remarks>
        /// Message targets are based off the requested chat identifier.
        /// </remarks>
        public ITargetedThrottlePolicy TargetedMessagePolicy
        {
            get
            {
                return targetedMessagePolicy;
            }
            set
            {
                targetedMessagePolicy = value;
                LogPolicyChange("Targeted Message", value);
            }
        }

        /// <summary>
        /// Gets or sets the file upload throttle policy, which restricts the amount of active file uploads that can occur within a certain time period.
        /// </summary>
        /// <value>The file upload throttle policy.</value>
        /// <remarks>
        /// If this is <see langword="null" />, no throttling of file uploads will be performed.
        /// </remarks>
        public IUntargetedThrottlePolicy FileUploadPolicy
        {
            get
            {
                return fileUploadPolicy;
            }
            set
            {
                fileUploadPolicy = value;
                LogPolicyChange("File Upload", value);
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="IUntargetedThrottlePolicy" /> that restricts the number of active joined groups that can exist for a connector log on.
        /// </summary>
        /// <value>The joined groups policy.</value>
        /// <remarks>
        /// If this is <see langword="null" />, no throttling of joined groups will be performed.
        /// </remarks>
        public IUntargetedThrottlePolicy JoinedGroupsPolicy
        {
            get
            {
                return joinedGroupsPolicy;
            }
            set
            {
                joinedGroupsPolicy = value;
                LogPolicyChange("Joined Groups", value);
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="IUntargetedThrottlePolicy" /> that restricts the number of active user presence subscriptions that can exist for a connector log on.
        /// </summary>
        /// <value>The user presence subscription policy.</value>
        /// <remarks>
        /// If this is <see langword="null" />, no throttling of user subscriptions will be performed.
        /// </remarks>
        public IUntargetedThrottlePolicy UserPresenceSubscriptionsPolicy
        {
            get
            {
                return userPresenceSubscriptionsPolicy;
            }
            set
            {
                userPresenceSubscriptionsPolicy = value;
                LogPolicyChange("User Presence Subscription", value);
            }
        }

        /// <summary>
        /// Joins the chat associated with the specified group identifier.
        /// </summary>
        /// <param name="groupId">The group identifier.</param>
        public override void JoinGroup(string groupId)
        {
            // Grab the policies at this point, so if they're changed later we'll be consistent
            IUntargetedThrottlePolicy currentPolicy = JoinedGroupsPolicy;

            // Reserving the key with a null value before the policy is consulted means a
            // concurrent second join of the same group is refused at once and cannot take a second
            // slot.
            if (!joinedGroupEndOperations.TryAdd(groupId, null))
            {
                Logger.Verbose("Failing join to group with ID '{0}' on connector '{1}' as the group is already being joined.", groupId, Connector);
                AddEvent(new ErrorEvent(ErrorType.GroupJoinFailed, ErrorCode.Unspecified, groupId));
                return;
            }

            if (currentPolicy != null)
            {
                IThrottlePolicyOperation throttlePolicyOperation = currentPolicy.TryBeginOperation();
                if (throttlePolicyOperation != null)
                {
                    if (throttlePolicyOperation.IsRejected)
                    {
                        Logger.Info("Operation to join group '{0}' on connector '{1}' has been throttled due to violation of '{2}'.", groupId, Connector, currentPolicy);
                        // The reservation has to be removed on rejection, or the group could never
                        // be joined again on this connector.
                        joinedGroupEndOperations.TryRemove(groupId, out _);
                        // A rejected operation is still ended, so whatever the policy recorded for
                        // the attempt is released.
                        throttlePolicyOperation.EndOperation();
                        AddEvent(new ErrorEvent(ErrorType.GroupJoinFailed, ErrorCode.TooManyJoinedGroups, groupId));
                        return;
                    }

                    Logger.Verbose("Operation to join group '{0}' on connector '{1}' has been allowed due to non-violation of '{2}'.", groupId, Connector, currentPolicy);
                    // This replaces the null reservation with the real operation, which is ended
                    // later by a leave event, a join failure event or disposal.
                    joinedGroupEndOperations.AddOrUpdate(groupId, throttlePolicyOperation, (key, value) => throttlePolicyOperation);
                }

                // This runs even when the policy returned no operation. The group then stays
                // reserved under a null value and counts against nothing.
                Connector.JoinGroup(groupId);
            }
            else
            {
                Logger.Verbose("Operation to join group '{0}' on connector '{1}' has been allowed as no throttling policy has been configured.", groupId, Connector);
                Connector.JoinGroup(groupId);
            }
        }

        /// <summary>
        /// Logs on this connector with the specified claims identity and presence state.
        /// </summary>
        /// <param name="claimsIdentity">The claims identity that will be logged onto the underlying connector.</param>
        /// <param name="presenceState">The presence state.</param>
        /// <param name="joinGroupsAndSubscribeUsers">
        /// <para>If <see langword="true" />, after the login process finishes successfully, the connector will join the groups that the user is a member of and subscribe to their friends' presences.</para>
        /// <para>Otherwise, no such actions will be performed and it will be up to the caller to perform these actions.</para>
        /// </param>
        /// <param name="preferencesLoadOptions">The preferences load options, specifying what to do with preferences loaded on log on.</param>
        public override void LogOn(ClaimsIdentity claimsIdentity, PresenceState presenceState, bool joinGroupsAndSubscribeUsers, PreferencesLoadOptions preferencesLoadOptions)
        {
            // This must be set before the base LogOn runs, since the log on success event that
            // reads it may be raised during that call.
            autoSubcribingGroupsAndUsers = joinGroupsAndSubscribeUsers;
            base.LogOn(claimsIdentity, presenceState, joinGroupsAndSubscribeUsers, preferencesLoadOptions);
        }

        /// <summary>
        /// Sends a message to the group associated with the specified group identifier.
        /// </summary>
        /// <param name="chatId">The chat identifier.</param>
        /// <param name="message">The message to send.</param>
        /// <param name="messageType">Type of the message.</param>
        /// <param name="requestId">The request identifier that this operation is associated with.</param>
        public override void SendMessage(string chatId, string message, MessageType messageType, string requestId)
        {
            // The error event is built only if the message is throttled, so nothing is allocated
            // on the usual path.
            ThrottleMessageOperation(chatId, () => Connector.SendMessage(chatId, message, messageType, requestId), "send message",
                () => new ErrorEvent(ErrorType.MessageSendingFailed, ErrorCode.TooManySendingRequests, requestId, chatId, message) { MessageType = messageType });
        }

        /// <summary>
        /// Sends a message to the destination specified by the destination identifier.
        /// </summary>
        /// <param name="chatId">The chat identifier.</param>
        /// <param name="messageParts">The message parts of the message to send.</param>
        /// <param name="messageType">Type of the message.</param>
        /// <param name="requestId">The request identifier that this operation is associated with.</param>
        public override void SendMessageWithMessageParts(string chatId, IEnumerable<IMessagePart> messageParts, MessageType messageType, string requestId)
        {
            ThrottleMessageOperation(chatId, () => Connector.SendMessageWithMessageParts(chatId, messageParts, messageType, requestId), "send message with message parts",
                () => new ErrorEvent(ErrorType.MessageSendingFailed, ErrorCode.TooManySendingRequests, requestId, chatId) { MessageType = messageType });
        }

        /// <summary>
        /// Sends a story with the specified identifier.
        /// </summary>
        /// <param name="chatId">The identifier for the destination being sent to.</param>
        /// <param name="content">The story body.</param>
        /// <param name="subject">The subject of the story.</param>
        /// <param name="messageType">The type of the message.</param>
        /// <param name="requestId">The request identifier that this operation is associated with.</param>
        public override void SendStory(string chatId, string content, string subject, MessageType messageType, string requestId)
        {
            ThrottleMessageOperation(chatId, () => Connector.SendStory(chatId, content, subject, messageType, requestId), "send story",
                () => new ErrorEvent(ErrorType.StorySendingFailed, ErrorCode.TooManySendingRequests, requestId, chatId, content, subject) { MessageType = messageType });
        }

        /// <summary>
        /// Sends a story with the specified identifier.
        /// </summary>
        /// <param name="chatId">The identifier for the destination being sent to.</param>
        /// <param name="messageParts">The message parts to use for the originating request.</param>
        /// <param name="subject">The subject of the story.</param>
        /// <param name="messageType">The type of the message.</param>
        /// <param name="requestId">The request identifier that this operation is associated with.</param>
        public override void SendStoryWithMessageParts(string chatId, IEnumerable<IMessagePart> messageParts, string subject, MessageType messageType, string requestId)
        {
            ThrottleMessageOperation(chatId, () => Connector.SendStoryWithMessageParts(chatId, messageParts, subject, messageType, requestId), "send story with message parts",
                () => new ErrorEvent(ErrorType.StorySendingFailed, ErrorCode.TooManySendingRequests, requestId, chatId, subject) { MessageType = messageType });
        }

        /// <summary>
        /// Subscribes to the presences of the specified user identifiers.
        /// </summary>
        /// <param name="userIds">The user identifiers.</param>
        public override void SubscribeUser(IEnumerable<string> userIds)
        {
            // Grab the policies at this point, so if they're changed later we'll be consistent
            IUntargetedThrottlePolicy currentPolicy = userPresenceSubscriptionsPolicy;

            List<string> userIdsToSubscribeTo = new List<string>();
            foreach (string userId in userIds)
            {
                // Each identifier is reserved before the policy is asked. A duplicate within the
                // same call, or one already subscribed, fails with an unspecified error instead of
                // taking another slot.
                if (subscribedUserEndOperations.TryAdd(userId, null))
                {
                    if (currentPolicy != null)
                    {
                        // A policy disposed during the call yields null here. The user then stays
                        // reserved under a null value and is passed on holding no slot.
                        IThrottlePolicyOperation throttlePolicyOperation = SafeExecutePolicyFunction(() => currentPolicy.TryBeginOperation());
                        if (throttlePolicyOperation != null)
                        {
                            if (throttlePolicyOperation.IsRejected)
                            {
                                throttlePolicyOperation.EndOperation();
                                // Removing the reservation lets a later request for this user try
                                // again once slots are freed.
                                subscribedUserEndOperations.TryRemove(userId, out _);
                                Logger.Info("Operation to subscribe user '{0}' on connector '{1}' has been throttled due to violation of '{2}'.", userId, Connector, currentPolicy);
                                var errorEvent = new ErrorEvent(ErrorType.SubscribeUserFailed, ErrorCode.TooManyUserSubscriptions, userId);
                                AddEvent(errorEvent);
                            }
                            else
                            {
                                Logger.Verbose("Operation to subscribe user '{0}' on connector '{1}' has been allowed due to non-violation of '{2}'.", userId, Connector, currentPolicy);
                                // Stored so the slot is released when the underlying connector
                                // reports SubscribeUserFailed for this user, or when the connector
                                // is disposed.
                                subscribedUserEndOperations.AddOrUpdate(userId, throttlePolicyOperation, (key, action) => throttlePolicyOperation);
                                userIdsToSubscribeTo.Add(userId);
                            }
                        }
                        else
                        {
                            userIdsToSubscribeTo.Add(userId);
                        }
                    }
                    else
                    {
                        userIdsToSubscribeTo.Add(userId);
                    }
                }
                else
                {
                    Logger.Verbose("Failed to subscribe to user '{0}' on connector '{1}' as it is already being subscribed.", userId, Connector);
                    AddEvent(new ErrorEvent(ErrorType.SubscribeUserFailed, ErrorCode.Unspecified, userId));
                }
            }

            // If every identifier was rejected or duplicated, the underlying connector is not
            // called with an empty list.
            if (!userIdsToSubscribeTo.Any())
            {
                return;
            }

            Connector.SubscribeUser(userIdsToSubscribeTo);
        }

        /// <summary>
        /// Uploads the files within the specified <see cref="T:CaldaVex.Core.FrontEnd.Compatibility.Model.FileTransfer.IBatchFileUploadRequest" />.
        /// </summary>
        /// <param name="batchRequest">The file upload batch request to send.</param>
        /// <seealso cref="T:CaldaVex.Core.FrontEnd.Compatibility.Model.FileTransfer.IBatchFileUploadRequest" />
        public override async Task UploadFilesAsync(IBatchFileUploadRequest batchRequest)
        {
            // Grab the policies at this point, so if they're changed later we'll be consistent
            IUntargetedThrottlePolicy currentPolicy = fileUploadPolicy;

            if (currentPolicy != null)
            {
                // The buffer decides when the upload runs. A throttled result is reported as an
                // error event rather than an exception.
                var uploadOperation = new ThrottledFileUploadAsyncOperation(batchRequest, Connector, currentPolicy);
                var result = await asyncOperationBuffer.EnqueueAsync(uploadOperation);
                if (result.IsThrottled)
                {
                    AddEvent(new ErrorEvent(ErrorType.FileUploadFailed, ErrorCode.TooManyUploadRequests, batchRequest.BatchId, batchRequest.ChatId));
                }
            }
            else
            {
                Logger.Verbose("Operation to upload '{0}' on connector '{1}' has been allowed as no throttling policy has been configured.", batchRequest, Connector);
                await base.UploadFilesAsync(batchRequest);
            }
        }

        /// <summary>
        /// Disposes of the specified resources being consumed by this object.
        /// </summary>
        /// <param name="disposing">Whether we are disposing managed resources.</param>
        protected override void DoDispose(bool disposing)
        {
            // The wrapped connector is disposed first, so no new events can end operations while
            // the slots below are released.
            base.DoDispose(disposing);

            if (disposing)
            {
                // Pending buffered uploads are cancelled before the slots below are released.
                asyncOperationBuffer.CancelAll(true);

                // Each held slot is ended exactly once, and the dictionary is cleared after the
                // loop so none is ended a second time.
                foreach (var operation in subscribedUserEndOperations.Values.Where(operation => operation != null))
                {
                    operation.EndOperation();
                }

                subscribedUserEndOperations.Clear();

                foreach (var operation in joinedGroupEndOperations.Values.Where(operation => operation != null))
                {
                    operation.EndOperation();
                }

                joinedGroupEndOperations.Clear();

                // Policies are not disposed here, as the class remarks leave their disposal to
                // the caller.
            }
        }

        /// <summary>
        /// Executed when a chat event is added. This method is a part of the event addition/notification
        /// flow, and so this method blocks the returning of events to consumers.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="chatEventEventArgs">The <see cref="ChatEventEventArgs{TChatEvent}" /> instance containing the event data.</param>
        protected override void OnChatEventAdded(object sender, ChatEventEventArgs<ChatEvent> chatEventEventArgs)
        {
            var chatEvent = chatEventEventArgs.ChatEvent;
            // Inspection happens before consumers are notified, so slots are already freed or
            // recorded when a consumer reacts to the event.
            InspectEvent(chatEvent);
            base.OnChatEventAdded(sender, chatEventEventArgs);
        }

        /// <summary>
        /// Only ObjectDisposedException is caught and turned into null, which callers treat as "no
        /// operation". Any other exception is passed on.
        /// </summary>
        private static IThrottlePolicyOperation SafeExecutePolicyFunction(Func<IThrottlePolicyOperation> function)
        {
            try
            {
                return function();
            }
            catch (ObjectDisposedException)
            {
                Logger.Verbose("Failed to execute policy function as the policy was disposed.");
            }

            return null;
        }

        private void InspectEvent(ChatEvent chatEvent)
        {
            switch (chatEvent)
            {
                case ErrorEvent errorEvent:
                    HandleErrorEvent(errorEvent);
                    break;
                case GroupLeaveEvent groupLeaveEvent:
                    HandleGroupLeaveEvent(groupLeaveEvent);
                    break;
                case LogOnSuccessEvent logOnSuccessEvent:
                    HandleLogOnSuccessEvent(logOnSuccessEvent);
                    break;
            }
        }

        private void HandleErrorEvent(ErrorEvent errorEvent)
        {
            // Error types are compared as strings, ignoring case, against the enum name.
            // Destination has to hold the group or user identifier passed when the error was
            // raised.
            if (errorEvent.Error.Equals(ErrorType.GroupJoinFailed.ToString(), StringComparison.OrdinalIgnoreCase) &&
                joinedGroupEndOperations.TryRemove(errorEvent.Destination, out IThrottlePolicyOperation operation) &&
                operation != null)
            {
                Logger.Verbose("Ending joined group operation for connector '{0}' as '{1}' has been returned.", Connector, errorEvent);
                operation.EndOperation();
            }
            else if (errorEvent.Error.Equals(ErrorType.SubscribeUserFailed.ToString(), StringComparison.OrdinalIgnoreCase) &&
                subscribedUserEndOperations.TryRemove(errorEvent.Destination, out IThrottlePolicyOperation userOperation) &&
                userOperation != null)
            {
                Logger.Verbose("Ending user subscription operation for connector '{0}' as '{1}' has been returned.", Connector, errorEvent);
                userOperation.EndOperation();
            }
        }

        private void HandleGroupLeaveEvent(GroupLeaveEvent groupLeaveEvent)
        {
            // Only the connector's own user leaving frees a slot. Other members leaving the same
            // group do not change anything.
            if (groupLeaveEvent.UserId.Equals(Connector.GetUserIdentity(), StringComparison.OrdinalIgnoreCase) &&
                joinedGroupEndOperations.TryRemove(groupLeaveEvent.GroupId, out IThrottlePolicyOperation groupOperation) &&
                groupOperation != null)
            {
                Logger.Verbose("Ending joined group operation for connector '{0}' as a group leave event for '{1}' has been returned.", Connector, groupLeaveEvent.GroupId);
                groupOperation.EndOperation();
            }
        }

        private void HandleLogOnSuccessEvent(LogOnSuccessEvent logOnSuccessEvent)
        {
            // When the caller joins groups and subscribes users itself, those go through JoinGroup
            // and SubscribeUser and are charged there.
            if (!autoSubcribingGroupsAndUsers)
            {
                return;
            }

            IUntargetedThrottlePolicy currentJoinedGroupsPolicy = joinedGroupsPolicy;
            IUntargetedThrottlePolicy currentUserPresenceSubscriptionsPolicy = userPresenceSubscriptionsPolicy;
            // The dock is traversed only if at least one of the two policies is set. With neither
            // set, nothing is recorded, so duplicate checks do not cover auto-joined entries.
            if (logOnSuccessEvent.Preferences?.Dock != null &&
                (currentJoinedGroupsPolicy != null || currentUserPresenceSubscriptionsPolicy != null))
            {
                DockAggregate dockAgregate = dockTraverser.TraverseDock(logOnSuccessEvent.Preferences.Dock);

                //Begin joined groups added via auto log on
                if (currentJoinedGroupsPolicy != null)
                {
                    Logger.Verbose("Beginning joined group operation for '{0}' groups on '{1}' for connector '{2}' as auto-joined log on profile has been returned.",
                        dockAgregate.GroupNamesById.Count, currentJoinedGroupsPolicy, Connector);

                    foreach (var groupId in dockAgregate.GroupNamesById.Keys)
                    {
                        // Auto-joins are already done by the underlying connector, so IsRejected
                        // is not checked. Each one takes a slot even beyond the limit, and later
                        // manual joins are then refused.
                        IThrottlePolicyOperation throttlePolicyOperation = SafeExecutePolicyFunction(() => currentJoinedGroupsPolicy.TryBeginOperation());
                        if (throttlePolicyOperation != null)
                        {
                            // TryAdd keeps an entry that already exists. If the group was already
                            // present, the new operation is not stored, so it is ended at once.
                            if (!joinedGroupEndOperations.TryAdd(groupId, throttlePolicyOperation))
                            {
                                throttlePolicyOperation.EndOperation();
                            }
                        }
                    }
                }
                else
                {
                    foreach (var groupId in dockAgregate.GroupNamesById.Keys)
                    {
                        // With no group policy, null entries are still added so that later
                        // duplicate joins are refused.
                        joinedGroupEndOperations.TryAdd(groupId, null);
                    }
                }

                //Begin user subscriptions added via auto log on
                if (currentUserPresenceSubscriptionsPolicy != null)
                {
                    Logger.Verbose("Beginning user subscription operation for '{0}' users on '{1}' for connector '{2}' as auto-subscribed log on profile has been returned.",
                        dockAgregate.ContactNamesById.Count, currentUserPresenceSubscriptionsPolicy, Connector);

                    foreach (var userId in dockAgregate.ContactNamesById.Keys)
                    {
                        IThrottlePolicyOperation throttlePolicyOperation = SafeExecutePolicyFunction(() => currentUserPresenceSubscriptionsPolicy.TryBeginOperation());
                        if (throttlePolicyOperation != null)
                        {
                            if (!subscribedUserEndOperations.TryAdd(userId, throttlePolicyOperation))
                            {
                                throttlePolicyOperation.EndOperation();
                            }
                        }
                    }
                }
                else
                {
                    foreach (var userId in dockAgregate.ContactNamesById.Keys)
                    {
                        subscribedUserEndOperations.TryAdd(userId, null);
                    }
                }
            }
        }

        /// <summary>
        /// Helper method that performs throttling on an action related to sending a message.
        /// </summary>
        /// <param name="chatIdentifier">The identifier for the chat that is associated with the message.</param>
        /// <param name="messageOperation">The message operation to throttle.</param>
        /// <param name="operationDescription">The operation description.</param>
        /// <param name="errorEventFunc">The error event function to use when throttling has been imposed.</param>
        private void ThrottleMessageOperation(string chatIdentifier, Action messageOperation, string operationDescription, Func<ErrorEvent> errorEventFunc)
        {
            // Grab the policies at this point, so if they're changed later we'll be consistent
            IUntargetedThrottlePolicy currentUntargetedPolicy = untargetedMessagePolicy;
            ITargetedThrottlePolicy currentTargetedMessagePolicy = targetedMessagePolicy;

            bool untargetedPolicyRejectedOperation = false;
            if (currentUntargetedPolicy != null)
            {
                IThrottlePolicyOperation throttlePolicyOperation = SafeExecutePolicyFunction(() => currentUntargetedPolicy.TryBeginOperation());
                // The operation is not stored or ended. These policies are expected to be
                // time-window limits, not counts of active operations.
                untargetedPolicyRejectedOperation = throttlePolicyOperation != null && throttlePolicyOperation.IsRejected;
            }

            var targetedPolicyRejectedOperation = false;
            if (currentTargetedMessagePolicy != null)
            {
                // The targeted policy counts per chat identifier, so each chat has its own budget.
                IThrottlePolicyOperation throttlePolicyOperation = SafeExecutePolicyFunction(() => currentTargetedMessagePolicy.TryBeginOperation(chatIdentifier));
                targetedPolicyRejectedOperation = throttlePolicyOperation != null && throttlePolicyOperation.IsRejected;
            }

            if (targetedPolicyRejectedOperation || untargetedPolicyRejectedOperation)
            {
                //If the message failed the targeted policy, that policy is named instead of the untargeted one
                string policyName = targetedPolicyRejectedOperation ? currentTargetedMessagePolicy.ToString() : currentUntargetedPolicy.ToString();
                Logger.Info("Operation to {0} to '{1}' on connector '{2}' has been throttled due to violation of '{3}'.",
                    operationDescription, chatIdentifier, Connector, policyName);

                ErrorEvent errorEvent = errorEventFunc.Invoke();
                AddEvent(errorEvent);
                return;
            }

            messageOperation.Invoke();
        }

        private void LogPolicyChange(string policyName, IThrottlePolicy newPolicy)
        {
            Logger.Verbose("{0} throttling policy for connector '{1}' has been set to '{2}'.", policyName, Connector, (newPolicy?.ToString()) ?? "disabled");
        }
    }
}

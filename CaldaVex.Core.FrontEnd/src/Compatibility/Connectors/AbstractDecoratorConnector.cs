/*
 * Wraps an inner IConnector and passes every call, property access and disposal on to it, so a
 * subclass can override only the members whose behaviour it needs to change. Chat events travel
 * the other way: the constructor subscribes to the inner connector's ChatEventAdded, and
 * OnChatEventAdded raises them again on this object's own event. AddEvent does not reach the inner
 * connector; it raises the event on this decorator directly. Disposal runs the DoDispose hook
 * first and then, only when disposing explicitly, disposes the inner connector, which this
 * decorator therefore owns.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.Compatibility.Model;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Events;
using CaldaVex.Core.FrontEnd.Compatibility.Model.FileTransfer;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Search;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Tree;
using UserField = CaldaVex.Core.FrontEnd.Compatibility.Model.Search.UserField;

namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors
{
    /// <summary>
    /// Acts as a base class for connector decorators.
    /// </summary>
    public abstract class AbstractDecoratorConnector : IConnector
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractDecoratorConnector"/> class with the specified <see cref="IConnector"/>.
        /// </summary>
        /// <param name="connector">The inner connector to decorate.</param>
        protected AbstractDecoratorConnector(IConnector connector)
        {
            // No null check is made here, so a null connector fails on the next line with a
            // NullReferenceException.
            Connector = connector;
            // Without this subscription, events produced by the inner connector would never reach
            // handlers attached to the decorator. Stacked decorators chain the same way, each
            // listening to the one it wraps.
            Connector.ChatEventAdded += OnChatEventAdded;
        }

        /// <inheritdoc />
        public virtual event EventHandler<ChatEventEventArgs<ChatEvent>> ChatEventAdded;

        /// <inheritdoc />
        public ClientDeviceType ClientDeviceType
        {
            // This property is not virtual, so every subclass reads and writes the inner
            // connector's value unchanged.
            get => Connector.ClientDeviceType;
            set => Connector.ClientDeviceType = value;
        }

        /// <inheritdoc />
        public virtual string ClientState
        {
            // Virtual, unlike ClientDeviceType, so a subclass may intercept changes to the client
            // state.
            get => Connector.ClientState;
            set => Connector.ClientState = value;
        }

        /// <inheritdoc />
        public bool IsExternal => Connector.IsExternal;

        /// <summary>
        /// Gets the inner connector wrapped by this decorator.
        /// </summary>
        protected IConnector Connector { get; }

        /// <inheritdoc />
        public void Dispose()
        {
            // Always passes true, so the inner connector is disposed along with this decorator.
            Dispose(true);
            // Stops a finalizer declared in a derived class from running after an explicit Dispose
            // has already cleaned up.
            GC.SuppressFinalize(this);
        }

        /// <inheritdoc />
        public virtual void AcceptChatRequest(string requestId)
        {
            Connector.AcceptChatRequest(requestId);
        }

        /// <inheritdoc />
        public virtual void AddContact(string contactId)
        {
            Connector.AddContact(contactId);
        }

        /// <inheritdoc />
        public virtual void AddEvent(ChatEvent chatEvent)
        {
            // Unlike the other members, this does not forward to the inner connector. It wraps the
            // event in new arguments and raises it on this decorator only. Handlers on the
            // decorator, including any outer decorator wrapping this one, receive it; handlers on
            // the inner connector do not.
            EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(chatEvent));
        }

        /// <inheritdoc />
        public virtual void ChangeComposingState(string chatId, ComposingState composingState)
        {
            Connector.ChangeComposingState(chatId, composingState);
        }

        /// <inheritdoc />
        public virtual void CloseChat(string chatId)
        {
            Connector.CloseChat(chatId);
        }

        /// <inheritdoc />
        public virtual void DeclineChatRequest(string requestId)
        {
            Connector.DeclineChatRequest(requestId);
        }

        /// <inheritdoc />
        public virtual async Task<FileDownloadResponse> DownloadFileAsync(string chatId, string fileId)
        {
            // Because of the await, an exception thrown synchronously by the inner call is carried
            // in the returned task rather than thrown at the call site.
            return await Connector.DownloadFileAsync(chatId, fileId);
        }

        /// <inheritdoc />
        public virtual string GetUserIdentity()
        {
            return Connector.GetUserIdentity();
        }

        /// <summary>
        ///     Generate a filter id that is valid for this contact.
        /// </summary>
        /// <returns></returns>
        public virtual string CreateFilterId()
        {
            return Connector.CreateFilterId();
        }

        /// <inheritdoc />
        public virtual void GetChatId(string chatName, ChatType chatType)
        {
            Connector.GetChatId(chatName, chatType);
        }

        /// <inheritdoc />
        public virtual void JoinGroup(string groupId)
        {
            Connector.JoinGroup(groupId);
        }

        /// <inheritdoc />
        public virtual void LeaveGroup(string groupId)
        {
            Connector.LeaveGroup(groupId);
        }

        /// <inheritdoc />
        public virtual void LoadPreferences(PreferencesLoadOptions loadOptions)
        {
            Connector.LoadPreferences(loadOptions);
        }

        /// <inheritdoc />
        public virtual void LogOn(System.Security.Claims.ClaimsIdentity claimsIdentity, PresenceState presenceState, bool joinGroupsAndSubscribeUsers, PreferencesLoadOptions preferencesLoadOptions)
        {
            // All four log-on arguments are handed to the inner connector unchanged; any extra
            // log-on behaviour belongs in an override.
            Connector.LogOn(claimsIdentity, presenceState, joinGroupsAndSubscribeUsers, preferencesLoadOptions);
        }
        
        /// <inheritdoc />
        public virtual void LogOff(string quitMessage)
        {
            Connector.LogOff(quitMessage);
        }

        /// <inheritdoc />
        public virtual void LogOff(ICollection<Node> dock, ICollection<GroupInvitation> invitations, IDictionary<string, string> customPreferences, string quitMessage)
        {
            Connector.LogOff(dock, invitations, customPreferences, quitMessage);
        }

        /// <inheritdoc />
        public virtual void LogOff(ICollection<Node> dock, ICollection<GroupInvitation> invitations, IDictionary<string, string> customPreferences, string quitMessage, Action logOffCompletedCallback)
        {
            // The completion callback is passed through, so it is invoked by the inner connector,
            // not by this class.
            Connector.LogOff(dock, invitations, customPreferences, quitMessage, logOffCompletedCallback);
        }

        /// <inheritdoc />
        public virtual void RemoveContact(string contactId)
        {
            Connector.RemoveContact(contactId);
        }

        /// <inheritdoc />
        public virtual void RequestChatHistory(string chatId, int lines, string requestId)
        {
            Connector.RequestChatHistory(chatId, lines, requestId);
        }

        /// <inheritdoc />
        public virtual void RequestGroupList(string criteria)
        {
            Connector.RequestGroupList(criteria);
        }

        /// <inheritdoc />
        public virtual void RequestGroupInfo(string[] groupIds)
        {
            Connector.RequestGroupInfo(groupIds);
        }

        /// <inheritdoc />
        public virtual void RequestUserInfo(IEnumerable<string> userIds)
        {
            Connector.RequestUserInfo(userIds);
        }

        /// <inheritdoc />
        public virtual void RequestUserList(Dictionary<UserField, string> searchFilter, int start, int count, UserField sort, SortDirection dir)
        {
            Connector.RequestUserList(searchFilter, start, count, sort, dir);
        }

        /// <inheritdoc />
        public virtual void ResetPresence()
        {
            Connector.ResetPresence();
        }

        /// <inheritdoc />
        public virtual void SavePreferences(ICollection<Node> dock, ICollection<GroupInvitation> invitations, IDictionary<string, string> customPreferences)
        {
            Connector.SavePreferences(dock, invitations, customPreferences);
        }

        /// <inheritdoc />
        public void SearchHistory(HistorySearchOptions options, string searchId)
        {
            // Not virtual, so history searches always go straight to the inner connector.
            Connector.SearchHistory(options, searchId);
        }

        /// <inheritdoc />
        public virtual void SendMessage(string chatId, string message, MessageType messageType, string requestId)
        {
            Connector.SendMessage(chatId, message, messageType, requestId);
        }

        /// <inheritdoc />
        public virtual void SendMessageWithMessageParts(string chatId, IEnumerable<IMessagePart> messageParts, MessageType messageType, string requestId)
        {
            Connector.SendMessageWithMessageParts(chatId, messageParts, messageType, requestId);
        }
        
        /// <inheritdoc />
        public virtual void SendStory(string chatId, string content, string subject, MessageType messageType, string requestId)
        {
            Connector.SendStory(chatId, content, subject, messageType, requestId);
        }

        /// <inheritdoc />
        public virtual void SendStoryWithMessageParts(string chatId, IEnumerable<IMessagePart> messageParts, string subject, MessageType messageType, string requestId)
        {
            Connector.SendStoryWithMessageParts(chatId, messageParts, subject, messageType, requestId);
        }

        /// <inheritdoc />
        public virtual void SetActive(bool isMachineActive)
        {
            Connector.SetActive(isMachineActive);
        }

        /// <inheritdoc />
        public virtual void SetPresence(PresenceStateDescriptionPair presence)
        {
            Connector.SetPresence(presence);
        }

        /// <inheritdoc />
        public virtual void SetPresenceMessage(PresenceStateDescriptionPair presence)
        {
            Connector.SetPresenceMessage(presence);
        }

        /// <inheritdoc />
        public void SetPresenceNote(string presenceNote)
        {
            // Not virtual, so subclasses cannot intercept presence notes, unlike SetPresence and
            // SetPresenceMessage.
            Connector.SetPresenceNote(presenceNote);
        }

        /// <inheritdoc />
        public virtual void SubscribeUser(IEnumerable<string> userIds)
        {
            Connector.SubscribeUser(userIds);
        }

        /// <inheritdoc />
        public virtual Task UploadFilesAsync(IBatchFileUploadRequest batchRequest)
        {
            // The inner task is returned without an await. A synchronous exception from the inner
            // call therefore surfaces here, not inside the task.
            return Connector.UploadFilesAsync(batchRequest);
        }

        /// <inheritdoc />
        public int GetStoryMaxLength()
        {
            // Both length limits are non-virtual and always come from the inner connector.
            return Connector.GetStoryMaxLength();
        }

        /// <inheritdoc />
        public int GetMessageMaxLength()
        {
            return Connector.GetMessageMaxLength();
        }

        /// <summary>
        /// Called when a chatevent raised by the inner connector.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="chatEventEventArgs">The <see cref="ChatEvent"/> that is being raised.</param>
        protected virtual void OnChatEventAdded(object sender, ChatEventEventArgs<ChatEvent> chatEventEventArgs)
        {
            // The same argument object is raised again with this decorator as sender. Handlers
            // therefore see the decorator, not the inner connector. An override can drop or alter
            // events before calling this.
            EventUtilities.SafeRaise(this, ref ChatEventAdded, chatEventEventArgs);
        }

        /// <summary>
        /// Provides the extension point for dispose logic. This implementation proxies the call to the inner connector, if dispoing is <see langword="true"/>, otherwise wraps a call to <see cref="DoDispose"/>.
        /// </summary>
        /// <param name="disposing"><see langword="true"/> if disposing.</param>
        protected virtual void Dispose(bool disposing)
        {
            // The hook runs before the inner connector is disposed, so subclass cleanup can still
            // use Connector.
            DoDispose(disposing);

            // On the false path, only the subclass hook runs and the inner connector is left
            // untouched.
            if (!disposing)
            {
                return;
            }

            // Reached only when disposing is true, so the inner connector's lifetime ends with
            // this decorator's.
            Connector.Dispose();
        }

        /// <summary>
        /// Provides the extension point for dispose logic.
        /// </summary>
        /// <param name="disposing"><see langword="true"/> if disposing.</param>
        protected virtual void DoDispose(bool disposing)
        {
        }
    }
}

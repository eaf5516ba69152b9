/*
 * Wraps another connector so that every call into it, and every chat event coming out of it, goes
 * through an ISynchronizationContextPerimeter fixed at construction. Outbound methods hand a
 * lambda that calls the matching base member to RunOutbound. The arguments reach that lambda
 * either as a typed state value or, when there are several, through closure capture with null as
 * the state. Methods that return a value use the two-type-argument overload and return whatever
 * the lambda yields. Inbound chat events, both those added directly and those forwarded from the
 * wrapped connector, are raised on this decorator's own ChatEventAdded through RaiseInboundEvent,
 * and disposal goes through the perimeter too.
 */
using System;
using System.Collections.Generic;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;

using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.FrontEnd.Compatibility.Model;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Events;
using CaldaVex.Core.FrontEnd.Compatibility.Model.FileTransfer;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Search;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Tree;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors
{
	/// <summary>
	///		Connector wrapper that encloses method calls in a given SynchronizationContext.
	/// </summary>
	/// <remarks>
	///		You may want to use this connector if you use methods (callbacks) that use
	///		SynchronizationContext.Current.
	/// </remarks>
	public sealed class SynchronizationContextBoundedConnector : AbstractDecoratorConnector
	{
		/// <summary>
		///		Initializes a new instance of the
		///		<see cref="SynchronizationContextBoundedConnector"/> class.
		/// </summary>
		public SynchronizationContextBoundedConnector( IConnector connector, ISynchronizationContextPerimeter perimeter ) :
			base( connector )
		{
			// The base constructor has already run with the wrapped connector by this point, so a
			// null perimeter is rejected only after that; without the check, a null perimeter
			// would fail at the first call instead of here.
			AssertionHelper.NotNull( perimeter, "perimeter" );
			this.perimeter = perimeter;
		}

		#region Connector

		/// <summary>
		/// Overrides the base event with this decorator's own backing field, so handlers attached
		/// here are invoked only by the two RaiseInboundEvent calls below and not directly by the
		/// wrapped connector.
		/// </summary>
		public override event EventHandler<ChatEventEventArgs<ChatEvent>> ChatEventAdded;

		public override void AcceptChatRequest( string requestId )
		{
			// Arguments are captured by the closure, so the state parameter is ignored and null is
			// passed for it; the same shape is used wherever a method has several arguments.
			this.perimeter.RunOutbound<Object>( ( Object _ ) => base.AcceptChatRequest( requestId ), null );
		}

		public override void AddContact( string contactId )
		{
			this.perimeter.RunOutbound<Object>( ( Object _ ) => base.AddContact( contactId ), null );
		}

		public override void AddEvent( ChatEvent chatEvent )
		{
			// Does not forward to the base connector; it wraps the event in new args and raises
			// this decorator's event. Because the handler list is passed as a lambda, the field is
			// read only when the perimeter invokes it, not when AddEvent is entered.
			this.perimeter.RaiseInboundEvent( this, () => ChatEventAdded, new ChatEventEventArgs<ChatEvent>( chatEvent ) );
		}

		public override void ChangeComposingState( string chatId, ComposingState composingState )
		{
			this.perimeter.RunOutbound<Object>( ( Object _ ) => base.ChangeComposingState( chatId, composingState ), null );
		}

		public override void CloseChat( string chatId )
		{
			// The single argument travels as the typed state value, and the lambda uses its own
			// parameter rather than capturing chatId.
			this.perimeter.RunOutbound<String>( ( String cid ) => base.CloseChat( cid ), chatId );
		}

		public override void DeclineChatRequest( string requestId )
		{
			this.perimeter.RunOutbound<String>( ( String rid ) => base.DeclineChatRequest( rid ), requestId );
		}

		public override Task<FileDownloadResponse> DownloadFileAsync( string chatId, string fileId )
		{
			// The two-type-argument overload returns the lambda's result, so the caller receives
			// the Task exactly as the base produced it; nothing here awaits it or chooses where
			// its continuations run.
			return this.perimeter.RunOutbound<Object, Task<FileDownloadResponse>>( ( Object _ ) => base.DownloadFileAsync( chatId, fileId ), null );
		}

		public override String GetUserIdentity()
		{
			// Synchronous results are obtained inside the perimeter call and handed back unchanged
			// to the caller.
			return this.perimeter.RunOutbound<Object, String>( ( Object _ ) => base.GetUserIdentity(), null );
		}

		public override String CreateFilterId()
		{
			return this.perimeter.RunOutbound<Object, String>( ( Object _ ) => base.CreateFilterId(), null );
		}

		public override void GetChatId( string chatName, ChatType chatType )
		{
			this.perimeter.RunOutbound<Object>( ( Object _ ) => base.GetChatId( chatName, chatType ), null );
		}

		public override void JoinGroup( string groupId )
		{
			this.perimeter.RunOutbound<String>( ( String gid ) => base.JoinGroup( gid ), groupId );
		}

		public override void LeaveGroup( string groupId )
		{
			this.perimeter.RunOutbound<String>( ( String gid ) => base.LeaveGroup( gid ), groupId );
		}

		public override void LoadPreferences( PreferencesLoadOptions loadOptions )
		{
			this.perimeter.RunOutbound<PreferencesLoadOptions>( ( PreferencesLoadOptions lo ) => base.LoadPreferences( lo ), loadOptions );
		}

		public override void LogOn( ClaimsIdentity claimsIdentity, PresenceState presenceState, Boolean joinGroupsAndSubscribeUsers, PreferencesLoadOptions preferencesLoadOptions )
		{
			// All four logon arguments are captured together, so the base receives them in one
			// call with their original values.
			this.perimeter.RunOutbound<Object>( ( Object _ ) => base.LogOn( claimsIdentity, presenceState, joinGroupsAndSubscribeUsers, preferencesLoadOptions ), null );
		}

		public override void LogOff( String quitMessage )
		{
			this.perimeter.RunOutbound<String>( ( String qm ) => base.LogOff( qm ), quitMessage );
		}

		public override void LogOff( ICollection<Node> dock, ICollection<GroupInvitation> invitations, IDictionary<String, String> customPreferences,
			String quitMessage )
		{
			this.perimeter.RunOutbound<Object>( ( Object _ ) => base.LogOff( dock, invitations, customPreferences, quitMessage ), null );
		}

		public override void LogOff( ICollection<Node> dock, ICollection<GroupInvitation> invitations,
			IDictionary<String, String> customPreferences, String quitMessage,
			Action logOffCompletedCallback )
		{
			// The completion callback is passed through unwrapped; the thread or context it
			// eventually runs on depends on the wrapped connector, not on this decorator.
			this.perimeter.RunOutbound<Object>( ( Object _ ) => base.LogOff( dock, invitations, customPreferences, quitMessage,
								logOffCompletedCallback ), null );
		}

		public override void RemoveContact( string contactId )
		{
			this.perimeter.RunOutbound<String>( ( String cid ) => base.RemoveContact( cid ), contactId );
		}

		public override void RequestChatHistory( string chatId, int lines, string requestId )
		{
			this.perimeter.RunOutbound<Object>( ( Object _ ) => base.RequestChatHistory( chatId, lines, requestId ), null );
		}

		public override void RequestGroupList( string criteria )
		{
			this.perimeter.RunOutbound<String>( ( String ci ) => base.RequestGroupList( ci ), criteria );
		}

		public override void RequestGroupInfo( String[] groupIds )
		{
			// The array reference itself is the state, so the base sees the same array instance
			// the caller passed.
			this.perimeter.RunOutbound<String[]>( ( String[] gids ) => base.RequestGroupInfo( gids ), groupIds );
		}

		public override void RequestUserInfo( IEnumerable<String> userIds )
		{
			this.perimeter.RunOutbound<IEnumerable<String>>( ( IEnumerable<String> uids ) => base.RequestUserInfo( uids ), userIds );
		}

		public override void RequestUserList( Dictionary<UserField, string> searchFilter, int start, int count, UserField sort, SortDirection dir )
		{
			// Paging values start and count are passed through unchecked; any range rules belong
			// to the wrapped connector.
			this.perimeter.RunOutbound<Object>( ( Object _ ) => base.RequestUserList( searchFilter, start, count, sort, dir ), null );
		}

		public override void ResetPresence()
		{
			this.perimeter.RunOutbound<Object>( ( Object _ ) => base.ResetPresence(), null );
		}

		public override void SavePreferences( ICollection<Node> dock, ICollection<GroupInvitation> invitations, IDictionary<String, String> customPreferences )
		{
			this.perimeter.RunOutbound<Object>( ( Object _ ) => base.SavePreferences( dock, invitations, customPreferences ), null );
		}

		public void SearchHistory( HistorySearchOptions options, string searchId )
		{
			this.perimeter.RunOutbound<Object>( ( Object _ ) => base.SearchHistory( options, searchId ), null );
		}

		public override void SendMessage( String chatId, String message, MessageType messageType, String requestId )
		{
			this.perimeter.RunOutbound<Object>( ( Object _ ) => base.SendMessage( chatId, message, messageType, requestId ), null );
		}

		public override void SendMessageWithMessageParts( string chatId, IEnumerable<IMessagePart> messageParts, MessageType messageType, string requestId )
		{
			this.perimeter.RunOutbound<Object>( ( Object _ ) => base.SendMessageWithMessageParts( chatId, messageParts, messageType, requestId ), null );
		}
		public override void SendStory( String chatId, String content, String subject, MessageType messageType, String requestId )
		{
			this.perimeter.RunOutbound<Object>( ( Object _ ) => base.SendStory( chatId, content, subject, messageType, requestId ), null );
		}

		public override void SendStoryWithMessageParts( string chatId, IEnumerable<IMessagePart> messageParts, String subject, MessageType messageType, string requestId )
		{
			this.perimeter.RunOutbound<Object>( ( Object _ ) => base.SendStoryWithMessageParts( chatId, messageParts, subject, messageType, requestId ), null );
		}

		public override void SetActive( Boolean isMachineActive )
		{
			// A Boolean can be the state value because the state type parameter is generic, so no
			// capture is needed even for a value type.
			this.perimeter.RunOutbound<Boolean>( ( Boolean ima ) => base.SetActive( ima ), isMachineActive );
		}

		public override void SetPresence( PresenceStateDescriptionPair presence )
		{
			this.perimeter.RunOutbound<PresenceStateDescriptionPair>( ( PresenceStateDescriptionPair p ) => base.SetPresence( p ), presence );
		}

		public override void SetPresenceMessage( PresenceStateDescriptionPair presence )
		{
			this.perimeter.RunOutbound<PresenceStateDescriptionPair>( ( PresenceStateDescriptionPair p ) => base.SetPresenceMessage( p ), presence );
		}

		public void SetPresenceNote( String presenceNote )
		{
			this.perimeter.RunOutbound<String>( ( String pn ) => base.SetPresenceNote( pn ), presenceNote );
		}

		public override void SubscribeUser( IEnumerable<String> userIds )
		{
			this.perimeter.RunOutbound<IEnumerable<String>>( ( IEnumerable<String> uids ) => base.SubscribeUser( uids ), userIds );
		}

		public override Task UploadFilesAsync( IBatchFileUploadRequest batchRequest )
		{
			// Returns the upload Task produced by the base, following the same pass-through rule
			// as DownloadFileAsync.
			return this.perimeter.RunOutbound<IBatchFileUploadRequest, Task>( ( IBatchFileUploadRequest br ) => base.UploadFilesAsync( br ), batchRequest );
		}

		public Int32 GetStoryMaxLength()
		{
			// The length limit is read through the perimeter like every other query, so a limit
			// held by the wrapped connector is not read outside it.
			return this.perimeter.RunOutbound<Object, Int32>( ( Object _ ) => base.GetStoryMaxLength(), null );
		}

		public int GetMessageMaxLength()
		{
			return this.perimeter.RunOutbound<Object, Int32>( ( Object _ ) => base.GetMessageMaxLength(), null );
		}

		#endregion

		#region AbstractDecoratorConnector

		protected override void Dispose( Boolean disposing )
		{
			// Teardown of the wrapped connector takes the same outbound path as ordinary calls;
			// the disposing flag is captured and forwarded as given.
			this.perimeter.RunOutbound<Object>( ( Object _ ) => base.Dispose( disposing ), null );
		}

		protected override void OnChatEventAdded( Object sender, ChatEventEventArgs<ChatEvent> chatEventEventArgs )
		{
			// Handles events from the base decorator's wiring. Instead of invoking handlers
			// directly, it passes the same args instance to the perimeter with this decorator as
			// sender, so subscribers see this wrapper and not the inner connector as the source.
			this.perimeter.RaiseInboundEvent( this, () => this.ChatEventAdded, chatEventEventArgs );
		}

		#endregion

		#region Private

		/// <summary>
		/// Set once in the constructor and shared by every outbound call and inbound event in this
		/// class.
		/// </summary>
		private readonly ISynchronizationContextPerimeter perimeter;

		#endregion
	}
}

using System;
using System.Linq;
using System.Net.Mime;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Signaling;

namespace CaldaVex.Core.Ucma.Conversations.Private
{
	/// <summary>
	/// Async operation responsible for sending an instant message on a private conversation, creating it if necessary.
	/// </summary>
	internal sealed class SendPrivateInstantMessageAsyncOperation : AbstractAsyncOperation<IMessage>
	{
		#region Constructors

		/// <summary>
		/// Creates a new <see cref="SendPrivateInstantMessageAsyncOperation"/> instance.
		/// </summary>
		/// <param name="messageContent">The message instance created by the user.</param>
		/// <param name="privateConversationAggregateStateProvider">The private conversation aggregate state tracking the state of the conversation with the remote user.</param>
		/// <param name="localEndpoint">The local UCMA endpoint used to create new calls to the remote user.</param>
		/// <param name="timestampProvider">The provider implementation responsible for generating the timestamp for the message sent.</param>
		/// <param name="messageOrderingIdProvider">
		/// The provider instance responsible for generating the ordering identifier used in the message ID.
		/// </param>
		/// <param name="outboundMessageGenerationStrategy">The strategy implementation responsible for generating the message content in a MIME type-specific fashion.</param>
		/// <param name="localUserIdResolver">The dependency resolver instance responsible for resolving the local user ID.</param>
		/// <param name="uniqueIdProvider">The provider instance responsible for generating the unique ID for the message.</param>
		/// <param name="messageContentTransformer">The transformer instance responsible for producing the message content reported for the sent message.</param>
		/// <exception cref="ArgumentNullException">
		///		<para><paramref name="messageContent"/> is <see langword="null" />.</para>
		///		<para>- or -</para>
		///		<para><paramref name="privateConversationAggregateStateProvider"/> is <see langword="null" />.</para>
		///		<para>- or -</para>
		///		<para><paramref name="localEndpoint"/> is <see langword="null"/>.</para>
		///		<para>- or -</para>
		///		<para><paramref name="timestampProvider"/> is <see langword="null" />.</para>
		///		<para>- or -</para>
		///		<para><paramref name="messageOrderingIdProvider"/> is <see langword="null" />.</para>
		///		<para>- or -</para>
		///		<para><paramref name="outboundMessageGenerationStrategy"/> is <see langword="null" />.</para>
		///		<para>- or -</para>
		///		<para><paramref name="localUserIdResolver"/> is <see langword="null" />.</para>
		///		<para>- or -</para>
		///		<para><paramref name="uniqueIdProvider"/> is <see langword="null" />.</para>
		///		<para>- or -</para>
		///		<para><paramref name="messageContentTransformer"/> is <see langword="null"/>.</para>
		/// </exception>
		public SendPrivateInstantMessageAsyncOperation(
			IMessageContent messageContent,
			IPrivateConversationAggregateStateProvider privateConversationAggregateStateProvider,
			IWrappedLocalEndpoint localEndpoint,
			ITimestampProvider timestampProvider,
			IOrderingIdProvider messageOrderingIdProvider,
			IOutboundMessageGenerationStrategy outboundMessageGenerationStrategy,
			IDependencyResolver<string> localUserIdResolver,
			IUniqueIdProvider uniqueIdProvider,
			Collaboration.Formatting.IMessageContentTransformer messageContentTransformer)
		{
			// Every dependency is checked before any field is assigned, so a failed check leaves
			// no partly built operation behind.
			AssertionHelper.NotNull(messageContent, nameof(messageContent));
			AssertionHelper.NotNull(privateConversationAggregateStateProvider, nameof(privateConversationAggregateStateProvider));
			AssertionHelper.NotNull(localEndpoint, nameof(localEndpoint));
			AssertionHelper.NotNull(timestampProvider, nameof(timestampProvider));
			AssertionHelper.NotNull(messageOrderingIdProvider, nameof(messageOrderingIdProvider));
			AssertionHelper.NotNull(outboundMessageGenerationStrategy, nameof(outboundMessageGenerationStrategy));
			AssertionHelper.NotNull(localUserIdResolver, nameof(localUserIdResolver));
			AssertionHelper.NotNull(uniqueIdProvider, nameof(uniqueIdProvider));
			AssertionHelper.NotNull(messageContentTransformer, nameof(messageContentTransformer));
			this.messageContent = messageContent;
			this.privateConversationAggregateStateProvider = privateConversationAggregateStateProvider;
			this.localEndpoint = localEndpoint;
			this.timestampProvider = timestampProvider;
			this.messageOrderingIdProvider = messageOrderingIdProvider;
			this.outboundMessageGenerationStrategy = outboundMessageGenerationStrategy;
			this.localUserIdResolver = localUserIdResolver;
			this.uniqueIdProvider = uniqueIdProvider;
			this.messageContentTransformer = messageContentTransformer;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Only a call in the Ready state whose flow exists and is Active is reused; anything else,
		/// including no call at all, goes through a new outbound call.
		/// </summary>
		protected override void DoProcess()
		{
			// 
			// only messaging calls are tracked in this aggregate, so treat those as potential
			// candidate calls through which we can send the message
			// 
			var candidateCall = this.privateConversationAggregateStateProvider.GetMostRecentConversationForInstantMessaging();
			// The aggregate may return no conversation, in which case the current call stays null
			// and the new-call path below is taken.
			this.currentInstantMessagingCall = candidateCall != null
				? candidateCall.WrappedInstantMessagingCall
				: null;

			// 
			// if we don't have a call or the call or flow states are not ready then send the message
			// by establishing a new call
			// 
			if (this.currentInstantMessagingCall == null
				|| this.currentInstantMessagingCall.State != WrappedCallState.Established
				|| this.currentInstantMessagingCall.Flow == null
				|| this.currentInstantMessagingCall.Flow.State != WrappedMediaFlowState.Active)
			{
				Logger.Verbose(
					"Beginning processing of operation to send instant message to remote user '{0}' by creating and establishing new call since no candidate calls exist.",
					this.privateConversationAggregateStateProvider.RemoteUserId);
				this.EstablishNewCall();
			}
			else
			{
				Logger.Verbose(
					"Beginning processing of operation to send instant message to remote user '{0}' by using existing call '{1}'.",
					this.privateConversationAggregateStateProvider.RemoteUserId,
					this.currentInstantMessagingCall.CallId);
				// Passing true lets a failure on a reused call fall back to establishing a fresh
				// call instead of completing with an error.
				this.SendMessage(true);
			}
		}

		/// <summary>
		/// Runs on both success and failure, so the handlers attached while establishing a call are
		/// always detached here.
		/// </summary>
		protected override void OnComplete()
		{
			base.OnComplete();

			// 
			// if we didn't initialize a call, or the flow requested handler, then there's nothing
			// to do here, so just get out
			// 
			if (this.currentInstantMessagingCall == null)
			{
				return;
			}

			// 
			// regardless of whether we succeeded or failed we need to tear down event handlers established to
			// interact if and when the flow configuration is requested
			// 
			this.currentInstantMessagingCall.InstantMessagingFlowConfigurationRequested -= this.OnInstantMessagingFlowConfigurationRequested;

			// 
			// without a flow there is no flow state handler to remove, so just eject here
			// 
			if (this.currentInstantMessagingCall.Flow == null)
			{
				return;
			}

			// The flow state handler is attached to the flow raised by the configuration request,
			// so it is removed from the call's flow.
			this.currentInstantMessagingCall.Flow.StateChanged -= this.OnFlowStateChanged;
		}

		/// <summary>
		/// Only message and story content carry an alert flag; any other content type counts as not
		/// an alert.
		/// </summary>
		private static bool IsAlertMessage(IMessageContent content)
		{
			if (content is MessageContent)
			{
				return ((MessageContent)content).IsAlert;
			}

			return content is StoryContent && ((StoryContent)content).IsAlert;
		}

		/// <summary>
		/// Creates a new outbound call to the remote user and establishes it with the toast message generated from
		/// the message content; the message itself is sent once the flow becomes active.
		/// </summary>
		private async void EstablishNewCall()
		{
			try
			{
				this.currentInstantMessagingCall = this.privateConversationAggregateStateProvider.CreateNewCall(this.localEndpoint);
				// Subscribed before establishing so the flow configuration request raised during
				// establishment is not missed.
				this.currentInstantMessagingCall.InstantMessagingFlowConfigurationRequested += this.OnInstantMessagingFlowConfigurationRequested;

				// 
				// establish the call with the toast message generated from the message content
				// 
				var establishToastMessage = new WrappedToastMessage(this.outboundMessageGenerationStrategy.GetToastMessage(this.messageContent));
				await this.currentInstantMessagingCall.EstablishAsync(this.privateConversationAggregateStateProvider.RemoteUserId, establishToastMessage);
			}
			catch (InvalidOperationException e)
			{
				base.CompleteWithException(new InvalidOperationException("Could not send instant message as the call to the remote user could not be established in the current state. See the inner exception for details.", e));
			}
			catch (WrappedFailureResponseException e)
			{
				// SIP failure responses keep their response data and diagnostics so the reported
				// failure reason can be derived from them.
				base.CompleteWithException(new Collaboration.Connectors.MessageSendException(ErrorHelper.GetEstablishErrorDescription(e.SipResponseData, e.DiagnosticInformation), e, ErrorHelper.GetMessageSendFailureReason(e.SipResponseData, e.DiagnosticInformation)));
			}
			catch (WrappedOperationTimeoutException e)
			{
				base.CompleteWithException(new TimeoutException("Could not send instant message as the operation to establish the call to the remote user timed out. See the inner exception for details.", e));
			}
			catch (WrappedOperationFailureException e)
			{
				base.CompleteWithException(new Collaboration.Connectors.MessageSendException(ErrorHelper.GetEstablishErrorDescription(e.FailureReason), e, Collaboration.Connectors.MessageSendFailureReason.Unknown));
			}
			catch (WrappedRealTimeException e)
			{
				base.CompleteWithException(new Collaboration.Connectors.MessageSendException("Could not send instant message as the call to the remote user could not be established. See the inner exception for details.", e, Collaboration.Connectors.MessageSendFailureReason.Unknown));
			}
		}

		/// <summary>
		/// Handler implementation for the <see cref="IWrappedInstantMessagingCall.InstantMessagingFlowConfigurationRequested"/> event.
		/// </summary>
		/// <param name="sender">The call instance that raised the event.</param>
		/// <param name="instantMessagingFlowConfigurationRequestedEventArgs">An <see cref="WrappedInstantMessagingFlowConfigurationRequestedEventArgs"/> instance containing event data.</param>
		private void OnInstantMessagingFlowConfigurationRequested(object sender, WrappedInstantMessagingFlowConfigurationRequestedEventArgs instantMessagingFlowConfigurationRequestedEventArgs)
		{
			Logger.Verbose(
				"Handling notification of call flow configuration request for remote user '{0}' by attaching flow state changed handler.",
				this.privateConversationAggregateStateProvider.RemoteUserId);
			// Attaches to the new flow as soon as it is configured, so the transition to Active is
			// seen and triggers the send.
			instantMessagingFlowConfigurationRequestedEventArgs.Flow.StateChanged += this.OnFlowStateChanged;
		}

		/// <summary>
		/// Handler implementation for the <see cref="IWrappedMediaFlow.StateChanged"/> event.
		/// </summary>
		/// <param name="sender">The flow instance that raised the event.</param>
		/// <param name="mediaFlowStateChangedEventArgs">A <see cref="WrappedMediaFlowStateChangedEventArgs"/> instance containing event data.</param>
		private void OnFlowStateChanged(object sender, WrappedMediaFlowStateChangedEventArgs mediaFlowStateChangedEventArgs)
		{
			// 
			// if the flow just became active there is no risk to sending the initial message, so do that
			// 
			if (mediaFlowStateChangedEventArgs.State == WrappedMediaFlowState.Active)
			{
				Logger.Verbose(
					"Handling media flow state change to active as part of sending message for call '{0}' for remote user '{1}' by sending message.",
					this.currentInstantMessagingCall.CallId,
					this.privateConversationAggregateStateProvider.RemoteUserId);
				// Passing false stops a failure on a freshly established call from starting yet
				// another call, which could loop without end.
				this.SendMessage(false);
			}
			else
			{
				Logger.Verbose(
					"Processing media flow state change to '{0}' as part of message sending for call '{1}' in conversation with remote user '{2}'.",
					mediaFlowStateChangedEventArgs.State,
					this.currentInstantMessagingCall.CallId,
					this.privateConversationAggregateStateProvider.RemoteUserId);
			}
		}

		/// <summary>
		/// Sends the message as part of an existing outbound call driving the operation towards completion.
		/// </summary>
		/// <param name="establishNewCallOnFailure">
		/// <see langword="true" /> if the process should implicitly establish a new call upon sending failure,
		/// <see langword="false" /> if it should actually go through with the notification of failures to send
		/// the message.
		/// </param>
		private async void SendMessage(bool establishNewCallOnFailure)
		{
			try
			{
				// 
				// send the message and generate a new message ID, then complete the operation with the newly
				// generated message instance based on the generated message ID
				// 
				var message = this.outboundMessageGenerationStrategy.GetOutboundPrivateInstantMessage(this.currentInstantMessagingCall, this.messageContent);

				// 
				// try to set the priority for the conversation before sending the message; failing to do so
				// is not fatal to sending the message
				// 
				await this.TryUpdateConversationPropertiesAsync();

				await this.currentInstantMessagingCall.Flow.SendMessageAsync(message);

				// The timestamp is taken after the send succeeded and is used both inside the
				// message ID and as the message time, so the two always match.
				var timestamp = this.timestampProvider.GetDateTimeOffset();
				var messageId = new InstantMessageId(
					timestamp,
					this.messageOrderingIdProvider.GetNextOrderingId(),
					this.uniqueIdProvider.GetNewUniqueId(),
					0);
				Logger.Verbose(
					"Completing send message async operation after successful message send to remote user '{0}' with new message ID '{1}'.",
					this.privateConversationAggregateStateProvider.RemoteUserId,
					timestamp);

				// 
				// the message content reported back is produced by the transformer independently from the
				// message content that was sent to the remote endpoint
				// 
				var shadowMessageContent = this.messageContentTransformer.Transform(this.messageContent);
				// The sender is the local user, resolved only at this point rather than when the
				// operation is built.
				var messageInstance = new Message(messageId, this.localUserIdResolver.Dependency, shadowMessageContent, timestamp);
				this.CompleteWithResult(messageInstance);
			}
			catch (InvalidOperationException ioe)
			{
				this.HandleMessageSendException(
					establishNewCallOnFailure,
					ioe,
					e => Logger.Verbose("Establishing new outbound call with remote user '{0}' as message sending failed due to invalid state on the existing call.", e, this.privateConversationAggregateStateProvider.RemoteUserId),
					e => new InvalidOperationException("Could not send instant message in the current call state. See the inner exception for details.", e));
			}
			catch (WrappedFailureResponseException fre)
			{
				this.HandleMessageSendException(
					establishNewCallOnFailure,
					fre,
					e => Logger.Verbose(
						"Establishing new outbound call with remote user '{0}' as message sending failed due to a failed response. {1}",
						e,
						this.privateConversationAggregateStateProvider.RemoteUserId,
						FailureResponseExceptionFormatter.Format(e)),
					e => ErrorHelper.IsTimeoutResponse(e.SipResponseData)
						? (Exception)new TimeoutException("Could not send instant message as the operation to send the message on the flow timed out. See the inner exception for details.", e)
						: new Collaboration.Connectors.MessageSendException(ErrorHelper.GetMessageSendErrorDescription(e.SipResponseData, e.DiagnosticInformation), e, ErrorHelper.GetMessageSendFailureReason(e.SipResponseData, e.DiagnosticInformation)));
			}
			catch (WrappedOperationTimeoutException ote)
			{
				this.HandleMessageSendException(
					establishNewCallOnFailure,
					ote,
					e => Logger.Verbose("Establishing new outbound call with remote user '{0}' as message sending failed due to a timeout. See the exception for details.", e, this.privateConversationAggregateStateProvider.RemoteUserId),
					e => new TimeoutException("Could not send instant message as the operation to send the message on the flow timed out. See the inner exception for details.", e));
			}
			catch (WrappedOperationFailureException ofe)
			{
				this.HandleMessageSendException(
					establishNewCallOnFailure,
					ofe,
					e => Logger.Verbose("Establishing new outbound call with remote user '{0}' as message sending failed. See the exception for details.", e, this.privateConversationAggregateStateProvider.RemoteUserId),
					e => new Collaboration.Connectors.MessageSendException(ErrorHelper.GetMessageSendErrorDescription(e.FailureReason), e, Collaboration.Connectors.MessageSendFailureReason.Unknown));
			}
			catch (WrappedRealTimeException ofe)
			{
				this.HandleMessageSendException(
					establishNewCallOnFailure,
					ofe,
					e => Logger.Verbose("Establishing new outbound call with remote user '{0}' as message sending failed. See the exception for details.", e, this.privateConversationAggregateStateProvider.RemoteUserId),
					e => new Collaboration.Connectors.MessageSendException("Could not send instant message. See the inner exception for details.", e, Collaboration.Connectors.MessageSendFailureReason.Unknown));
			}
		}

		/// <summary>
		/// Sets the conversation priority to urgent for alert content and normal otherwise; only
		/// SIP failure responses are ignored, other exceptions reach the caller's handlers.
		/// </summary>
		private async Task TryUpdateConversationPropertiesAsync()
		{
			try
			{
				var priority = IsAlertMessage(this.messageContent)
					? "urgent"
					: "normal";

				// The setting is already in place, so no update is needed.
				if (string.Equals(this.currentInstantMessagingCall.Conversation.Priority, priority, StringComparison.OrdinalIgnoreCase))
				{
					return;
				}

				// Passing null for the second value leaves it unset; only the priority is being
				// changed.
				var temporaryConversationProperties = new WrappedConversationProperties(priority, null);
				await this.currentInstantMessagingCall.Conversation.UpdatePropertiesAsync(temporaryConversationProperties);
			}
			catch (WrappedFailureResponseException fre)
			{
				Logger.Verbose(
					"Ignoring failure to update conversation properties as part of sending a message to conversation '{0}' as the failure is not catastrophic. See error for details.",
					fre,
					this.privateConversationAggregateStateProvider.RemoteUserId);
			}
		}

		/// <summary>
		/// Utility function providing generic handling for the various ways to send messages have failed.
		/// </summary>
		/// <typeparam name="TException">The type of exception that occurred.</typeparam>
		/// <param name="establishNewCall">
		/// <see langword="true" /> if a new call should be established, <see langword="false" />
		/// if we should complete with an exception.
		/// </param>
		/// <param name="exception">The exception instance that occurred.</param>
		/// <param name="establishNewCallLogAction">The action to invoke when logging in the establish-new-call scenario.</param>
		/// <param name="completionExceptionTranslator">The action to invoke to create a new exception instance in the complete-with-exception scenario.</param>
		private void HandleMessageSendException<TException>(bool establishNewCall, TException exception, Action<TException> establishNewCallLogAction, Func<TException, Exception> completionExceptionTranslator)
			where TException : Exception
		{
			AssertionHelper.NotNull(exception, nameof(exception));
			AssertionHelper.NotNull(establishNewCallLogAction, nameof(establishNewCallLogAction));
			AssertionHelper.NotNull(completionExceptionTranslator, nameof(completionExceptionTranslator));

			// 
			// if we should establish a new call as part of the error recovery process then don't complete the
			// operation here, otherwise complete the operation with an exception
			// 
			if (establishNewCall)
			{
				var action = establishNewCallLogAction;

				action.Invoke(exception);

				// 
				// unconditionally start establishing the new call, if that fails the operation is completed
				// with an exception there
				// 
				this.EstablishNewCall();
			}
			else
			{
				// The translator picks the public exception type, so callers see TimeoutException,
				// InvalidOperationException or MessageSendException instead of wrapper exceptions.
				this.CompleteWithException(completionExceptionTranslator.Invoke(exception));
			}
		}

		#endregion

		#region Fields

		private readonly IPrivateConversationAggregateStateProvider privateConversationAggregateStateProvider;
		private readonly IWrappedLocalEndpoint localEndpoint;
		private readonly ITimestampProvider timestampProvider;
		private readonly IMessageContent messageContent;
		private readonly IOrderingIdProvider messageOrderingIdProvider;
		private readonly IOutboundMessageGenerationStrategy outboundMessageGenerationStrategy;
		private readonly IUniqueIdProvider uniqueIdProvider;
		private readonly IDependencyResolver<string> localUserIdResolver;
		private readonly Collaboration.Formatting.IMessageContentTransformer messageContentTransformer;
		/// <summary>
		/// Null until DoProcess picks a call; replaced when a new call is created, so it always
		/// refers to the call the message is being sent on.
		/// </summary>
		private IWrappedInstantMessagingCall currentInstantMessagingCall;

		#endregion
	}
}

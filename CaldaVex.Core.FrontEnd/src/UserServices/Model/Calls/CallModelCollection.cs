/*
 * Keeps call models keyed by call ID, creating them on request for outgoing calls and, for private
 * chats, from the connector's incoming-call event. Each call operation checks its arguments and
 * that the collection is not disposed, looks the model up by ID and forwards the request to it.
 * Before a model is built its chat is prepared: a private chat state is added if missing and
 * opened, while a multiparty chat must already exist. The connector event is subscribed in the
 * constructor and detached in disposal, and each model is disposed when the collection cleans it
 * up.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Model.Calls
{
	using System;

	using CaldaVex.Core.Collaboration.Connectors;
	using CaldaVex.Core.Collaboration.Model;
	using CaldaVex.Core.Common.Logging;
	using CaldaVex.Core.Common.Runtime;
	using CaldaVex.Core.Common.Utilities;
	using CaldaVex.Core.FrontEnd.UserServices.Model.PrivateChats;
	using CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChats;

	internal sealed class CallModelCollection : AbstractModelCollection<ICallModel>, ICallModelCollection
	{
		/// <summary>
		/// Used both to receive incoming-call notifications and to derive connector call IDs from
		/// connector chat IDs.
		/// </summary>
		private readonly IShimmableConnector connector;

		private readonly ICallModelFactory callModelFactory;

		/// <summary>
		/// Supplies the unique part of the IDs given to incoming calls; see GenerateCallId.
		/// </summary>
		private readonly IUniqueIdProvider uniqueIdProvider;

		/// <summary>
		/// A private chat state is created on demand and opened before a private call is modelled.
		/// </summary>
		private readonly IPrivateChatStateModelCollection privateChatStateModelCollection;

		/// <summary>
		/// Multiparty chats are only looked up here, to check they exist and to read their
		/// connector chat ID.
		/// </summary>
		private readonly IMultipartyChatModelCollection multipartyChatModelCollection;

		public CallModelCollection(
			IShimmableConnector connector,
			ICallModelFactory callModelFactory,
			IUniqueIdProvider uniqueIdProvider,
			IPrivateChatStateModelCollection privateChatStateModelCollection,
			IMultipartyChatModelCollection multipartyChatModelCollection)
			: base("call", "CallModelCollection")
		{
			AssertionHelper.NotNull(connector, "connector");
			AssertionHelper.NotNull(callModelFactory, "callModelFactory");
			AssertionHelper.NotNull(uniqueIdProvider, "uniqueIdProvider");
			AssertionHelper.NotNull(privateChatStateModelCollection, "privateChatStateModelCollection");
			AssertionHelper.NotNull(multipartyChatModelCollection, "multipartyChatModelCollection");

			this.connector = connector;
			this.callModelFactory = callModelFactory;
			this.uniqueIdProvider = uniqueIdProvider;
			this.privateChatStateModelCollection = privateChatStateModelCollection;
			this.multipartyChatModelCollection = multipartyChatModelCollection;

			// Incoming private calls start creating models as soon as the collection is
			// constructed; DoDispose detaches this same handler.
			this.connector.IncomingCallReceived += this.OnIncomingCallReceived;
		}

		public ICallModel CreateCallModel(string id, string chatId, ChatType chatType)
		{
			AssertionHelper.NotNullOrEmpty(id, "id");
			AssertionHelper.NotNullOrEmpty(chatId, "chatId");
			// Any chat type other than Private or Multiparty is rejected with an ArgumentException
			// before any chat state is touched.
			AssertSupportsCalls(chatType, "chatType");

			this.DisposalFlag.AssertNotDisposed("Cannot create call model as this instance has been disposed.");

			// The model is built before it is added, so if chat preparation or the factory throws,
			// nothing is stored under this ID, though a private chat state may already have been
			// added and opened.
			var callModel = this.DoCreateCallModel(id, chatId, chatType);
			this.AddModel(id, callModel);
			return callModel;
		}

		public void RemoveCallModel(string id)
		{
			AssertionHelper.NotNullOrEmpty(id, "id");

			this.DisposalFlag.AssertNotDisposed("Cannot remove call model as this instance has been disposed.");

			this.RemoveModel(id);
		}

		public void StartCall(string id, string sdp)
		{
			AssertionHelper.NotNullOrEmpty(id, "id");
			AssertionHelper.NotNullOrEmpty(sdp, "sdp");

			this.DisposalFlag.AssertNotDisposed("Cannot start call as this instance has been disposed.");

			var call = this.GetModel(id);
			Logger.Verbose("Handling a request to start call with ID '{0}' and SDP offer '{1}'.", call, sdp);

			call.StartCall(sdp);
		}

		public void RenegotiateCall(string id, string sdp)
		{
			AssertionHelper.NotNullOrEmpty(id, "id");
			AssertionHelper.NotNullOrEmpty(sdp, "sdp");

			this.DisposalFlag.AssertNotDisposed("Cannot renegotiate call as this instance has been disposed.");

			var call = this.GetModel(id);
			Logger.Verbose("Handling a request to renegotiate call with ID '{0}' and new SDP offer '{1}'.", call, sdp);

			call.RenegotiateCall(sdp);
		}

		public void SendAnswer(string callId, string sdpAnswer)
		{
			AssertionHelper.NotNull(callId, "callId");
			AssertionHelper.NotNull(sdpAnswer, "sdpAnswer");

			this.DisposalFlag.AssertNotDisposed("Cannot send answer as this instance has been disposed.");

			var call = this.GetModel(callId);
			Logger.Verbose("Handling request to send answer for call with ID '{0}' and SDP answer '{1}'.", callId, sdpAnswer);

			call.SendAnswer(sdpAnswer);
		}

		public void EndCall(string id)
		{
			AssertionHelper.NotNullOrEmpty(id, "id");

			this.DisposalFlag.AssertNotDisposed("Cannot end call as this instance has been disposed.");

			var call = this.GetModel(id);
			Logger.Verbose("Handling end call on the CallModelCollection by ending call '{0}'.", call);

			call.EndCall();
		}

		/// <summary>
		/// Same as the overload above, but the termination reason is passed on to the model.
		/// </summary>
		public void EndCall(string id, CallTerminationReason terminationReason)
		{
			AssertionHelper.NotNullOrEmpty(id, "id");

			this.DisposalFlag.AssertNotDisposed("Cannot end call as this instance has been disposed.");

			var call = this.GetModel(id);
			Logger.Verbose("Handling end call on the CallModelCollection by ending call '{0}'.", call);

			call.EndCall(terminationReason);
		}

		public void AcceptCall(string callId)
		{
			AssertionHelper.NotNullOrEmpty(callId, "callId");

			this.DisposalFlag.AssertNotDisposed("Cannot accept call as this instance has been disposed.");

			var call = this.GetModel(callId);
			Logger.Verbose("Handling request to accept call by accepting call '{0}'.", call);

			call.Accept();
		}

		public void RejectCall(string callId)
		{
			AssertionHelper.NotNullOrEmpty(callId, "callId");

			this.DisposalFlag.AssertNotDisposed("Cannot reject call as this instance has been disposed.");

			var call = this.GetModel(callId);
			Logger.Verbose("Handling request to reject call by rejecting call '{0}'.", call);

			call.Reject();
		}

		protected override void CleanUpModel(ICallModel model)
		{
			AssertionHelper.NotNull(model, "model");

			base.CleanUpModel(model);

			// The collection owns its call models, so each is disposed after the base clean-up
			// runs.
			model.Dispose();
			Logger.Info("Removed call model '{0}'.", model);
		}

		protected override void DoDispose()
		{
			// Detaching first stops new incoming-call notifications from reaching
			// OnIncomingCallReceived while the base class finishes disposal.
			this.connector.IncomingCallReceived -= this.OnIncomingCallReceived;

			base.DoDispose();
		}

		/// <summary>
		/// Returns quietly for Private and Multiparty; every other ChatType value, including
		/// undefined ones, falls through to the ArgumentException naming the operation and the chat
		/// type.
		/// </summary>
		private static void AssertSupportsCalls(ChatType chatType, string operation)
		{
			AssertionHelper.NotNull(operation, "operation");

			switch (chatType)
			{
				case ChatType.Private:
				case ChatType.Multiparty:
					return;
			}

			throw new ArgumentException(string.Format(
				"Cannot perform operation {0} as the chat type '{1}' does not support calls.",
				operation,
				chatType));
		}

		private ICallModel DoCreateCallModel(string id, string chatId, ChatType chatType)
		{
			Logger.Verbose(
				"Creating a new call model for call '{0}' by first ensuring that a '{1}' chat is open for chat '{2}'",
				id,
				chatType,
				chatId);

			// Anything not Private takes the multiparty path; CreateCallModel has already ruled
			// out other chat types.
			if (chatType == ChatType.Private)
			{
				return this.CreateCallModelForPrivateChat(id, chatId);
			}

			return this.CreateCallModelForMultipartyChat(id, chatId);
		}

		private ICallModel CreateCallModelForPrivateChat(string id, string chatId)
		{
			if (!this.privateChatStateModelCollection.HasModel(chatId))
			{
				this.privateChatStateModelCollection.AddPrivateChatStateModel(chatId);
			}

			this.privateChatStateModelCollection.GetModel(chatId).OpenChat();

			// For a private chat the front-end chat ID also serves as the connector chat ID, so
			// chatId is passed for both and used to make the connector call ID.
			return this.callModelFactory.CreateCallModel(
				id,
				this.connector.CreateCallId(chatId),
				chatId,
				chatId,
				ChatType.Private);
		}

		private ICallModel CreateCallModelForMultipartyChat(string id, string chatId)
		{
			if (!this.multipartyChatModelCollection.HasModel(chatId))
			{
				// Unlike a private chat, a multiparty chat is never created here, so a call for an
				// unknown multiparty chat fails.
				throw new InvalidModelStateException("Cannot create a call for multiparty chat '" + chatId + "' as no such chat exists.");
			}

			// The connector's own chat ID is kept apart from chatId and is used both to make the
			// connector call ID and as the model's connector chat ID.
			var connectorChatId = this.multipartyChatModelCollection.GetModel(chatId).ConnectorMultipartyChatId;
			return this.callModelFactory.CreateCallModel(
				id,
				this.connector.CreateCallId(connectorChatId),
				chatId,
				connectorChatId,
				ChatType.Multiparty);
		}

		/// <summary>
		/// Follows the private path of CreateCallModel, but the connector already supplied the call
		/// ID, and the connector chat ID doubles as the front-end chat ID.
		/// </summary>
		private ICallModel CreateCallModelForIncomingPrivateChat(string id, string connectorCallId, string connectorChatId)
		{
			// Checked here because this path is reached from the connector event, not through a
			// public method that already asserted it.
			this.DisposalFlag.AssertNotDisposed("Cannot create call model as this instance has been disposed.");

			Logger.Verbose("Creating a new call model for call '{0}' by first ensuring that a chat is open for chat '{1}'", id, connectorChatId);

			if (!this.privateChatStateModelCollection.HasModel(connectorChatId))
			{
				this.privateChatStateModelCollection.AddPrivateChatStateModel(connectorChatId);
			}

			this.privateChatStateModelCollection.GetModel(connectorChatId).OpenChat();

			return this.callModelFactory.CreateCallModel(
				id,
				connectorCallId,
				connectorChatId,
				connectorChatId,
				ChatType.Private);
		}

		private void OnIncomingCallReceived(object sender, IncomingCallReceivedEventArgs incomingCallReceivedEventArgs)
		{
			// Only private incoming calls get a model; incoming calls of any other chat type are
			// ignored.
			if (incomingCallReceivedEventArgs.ChatType != ChatType.Private)
			{
				return;
			}

			// The front-end ID is made locally as "server-call:" plus a fresh unique ID, separate
			// from the connector's call ID carried in the event args.
			var callId = this.GenerateCallId();
			ICallModel callModel = null;

			// Exceptions are logged, not rethrown, so a failed incoming call does not propagate
			// back into the connector's event raising. ArgumentNullException is caught before
			// ArgumentException, and ObjectDisposedException before InvalidOperationException,
			// because each derives from the later type and C# requires the more specific catch
			// first.
			try
			{
				callModel = this.CreateCallModelForIncomingPrivateChat(
					callId,
					incomingCallReceivedEventArgs.CallId,
					incomingCallReceivedEventArgs.ChatId);
				// The model is stored before SetAsIncoming, so if that call throws
				// InvalidOperationException the model stays in the collection.
				this.AddModel(callId, callModel);

				callModel.SetAsIncoming();
			}
			catch (InvalidModelStateException e)
			{
				Logger.Error(
					"An error occurred while creating call model '{0}' as incoming, as the model already exists. See the exception for details.",
					e,
					callId);
			}
			catch (ObjectDisposedException e)
			{
				Logger.Error(
					"An error occurred while creating call model '{0}', as this object has been disposed. See the exception for details.",
					e,
					callId);
			}
			catch (NotSupportedException e)
			{
				Logger.Error(
					"An error occurred while creating call model '{0}', as audio calling is not supported. See the exception for details.",
					e,
					callId);
			}
			catch (ArgumentNullException e)
			{
				Logger.Error(
					"An unknown error occurred while creating call model '{0}'. See the exception for details.",
					e,
					callId);
			}
			catch (ArgumentException e)
			{
				Logger.Error(
					"An unknown error occurred while creating call model '{0}'. See the exception for details.",
					e,
					callId);
			}
			catch (InvalidOperationException e)
			{
				// callModel is still null here if the exception came before the factory returned a
				// model.
				Logger.Error(
					"An error occurred while setting call model '{0}' as incoming, as the model is in a state '{1}' that does not support the operation. See the exception for details.",
					e,
					callId,
					callModel);
			}
		}

		private string GenerateCallId()
		{
			return "server-call:" + this.uniqueIdProvider.GetNewUniqueId();
		}
	}
}

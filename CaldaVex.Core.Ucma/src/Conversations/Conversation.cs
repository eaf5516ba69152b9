using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Conversations.Private;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaldaVex.Core.Ucma.Conversations
{
	/// <summary>
	/// Groups the calls of one conversation: at most one instant messaging call, plus any number of
	/// distinct file transfer and audio calls.
	/// </summary>
	internal sealed class Conversation : IConversation
	{
		public Conversation(IWrappedConversation wrappedConversation)
		{
			AssertionHelper.NotNull(wrappedConversation, "wrappedConversation");

			WrappedConversation = wrappedConversation;
			// The lists are exposed only as IEnumerable, and AddCall and TryRemoveCall cast them
			// back to List to change them, so they must stay List instances.
			ManagedFileTransferCalls = new List<IManagedFileTransferCall>();
			WrappedAudioCalls = new List<IRelayingAudioCall>();
		}

		public IWrappedConversation WrappedConversation
		{
			get;
		}

		public IWrappedInstantMessagingCall WrappedInstantMessagingCall
		{
			get;
			private set;
		}

		public IEnumerable<IManagedFileTransferCall> ManagedFileTransferCalls
		{
			get;
		}

		public IEnumerable<IRelayingAudioCall> WrappedAudioCalls
		{
			get;
		}

		public int CallCount
		{
			get
			{
				// Example: two file transfer calls, one audio call and an instant messaging call
				// give 2 + 1 + 1 = 4.
				int count = (ManagedFileTransferCalls.Count() + WrappedAudioCalls.Count());
				//Add 1 if there is an instant messaging call added to the conversation.
				if (WrappedInstantMessagingCall != null)
				{
					count = (count + 1);
				}
				return count;
			}
		}

		public IEnumerable<IWrappedCall> AllCalls
		{
			get
			{
				// ToList copies both lists now, so adding or removing calls later does not change
				// an already returned sequence. The order is always file transfers, then audio,
				// then the instant messaging call.
				IEnumerable<IWrappedCall> calls = ManagedFileTransferCalls.ToList<IWrappedCall>().Concat(WrappedAudioCalls.ToList<IWrappedCall>());
				//Add the instant messaging call if there is one added to the converation.
				if (WrappedInstantMessagingCall != null)
				{
					calls = calls.Concat(WrappedInstantMessagingCall.ToEnumerable());
				}
				return calls;
			}
		}

		/// <summary>
		/// Throws rather than ignoring a bad call, so the conversation never holds a foreign,
		/// duplicate or unknown call.
		/// </summary>
		public void AddCall(IWrappedCall call)
		{
			AssertionHelper.NotNull(call, "call");

			//If the call does not belong to the conversation, we cannot add it. Throw an exception so that the call can be cleaned up appropriately by the caller (typically an incomingcallreceived event handler).
			if (!string.Equals(call.Conversation.Id, WrappedConversation.Id, StringComparison.Ordinal))
			{
				// Ids are compared ordinally, so ids differing only in case count as different
				// conversations.
				throw new ArgumentException("Cannot add call '" + call.CallId + "' as the call does not belong to the conversation '" + WrappedConversation.Id + "'.");
			}
			//This is to prevent multiple messaging calls from being added into a single conversation.
			else if (call is IWrappedInstantMessagingCall wrappedInstantMessagingCall)
			{
				if (WrappedInstantMessagingCall != null)
				{
					throw new InvalidOperationException("Cannot add instant messaging call '" + wrappedInstantMessagingCall.CallId + "' as the call has already been added.");
				}
				WrappedInstantMessagingCall = wrappedInstantMessagingCall;
			}
			else if (call is IManagedFileTransferCall wrappedFileTransferCall)
			{
				//This is to prevent multiple file transfer calls from being added into a single conversation.
				if (ManagedFileTransferCalls.Contains(wrappedFileTransferCall))
				{
					throw new InvalidOperationException("Cannot add file transfer call '" + wrappedFileTransferCall.CallId + "' as the call has already been added.");
				}
				((List<IManagedFileTransferCall>)ManagedFileTransferCalls).Add(wrappedFileTransferCall);
			}
			else if (call is IRelayingAudioCall wrappedAudioCall)
			{
				//This is to prevent multiple audio calls from being added into a single conversation.
				if (WrappedAudioCalls.Contains(wrappedAudioCall))
				{
					throw new InvalidOperationException("Cannot add audio call '" + wrappedAudioCall.CallId + "' as the call has already been added.");
				}
				((List<IRelayingAudioCall>)WrappedAudioCalls).Add(wrappedAudioCall);
			}
			else
			{
				//We have no idea what sort of call it is since it does not fit any of the above if conditionals.
				throw new ArgumentException(string.Format("Cannot add call '{0}' of unrecognized type '{1}'.", call.CallId, call.GetType()));
			}
		}

		/// <summary>
		/// Returns false instead of throwing when the call is not held, so callers can remove a
		/// call without knowing whether it was ever added.
		/// </summary>
		public bool TryRemoveCall(IWrappedCall call)
		{
			AssertionHelper.NotNull(call, "call");
			// The instant messaging call is matched by reference, unlike the lists, which use
			// equality.
			if (ReferenceEquals(call, WrappedInstantMessagingCall))
			{
				WrappedInstantMessagingCall = null;
				return true;
			}
			else if (call is IManagedFileTransferCall wrappedFileTransferCall && ManagedFileTransferCalls.Contains(wrappedFileTransferCall))
			{
				((List<IManagedFileTransferCall>)ManagedFileTransferCalls).Remove(wrappedFileTransferCall);
				return true;
			}
			else if (call is IRelayingAudioCall wrappedAudioCall && WrappedAudioCalls.Contains(wrappedAudioCall))
			{
				((List<IRelayingAudioCall>)WrappedAudioCalls).Remove(wrappedAudioCall);
				return true;
			}
			return false;
		}

		public override string ToString()
		{
			string result = "[Conversation: " +
					"Conversation ID='" + WrappedConversation.Id + "'," +
					"Instant Messaging Call ID='" + (WrappedInstantMessagingCall?.CallId ?? "<none>") + "'," +
					"File Transfer Call IDs='" + (ManagedFileTransferCalls.Any() ? String.Join(", ", ManagedFileTransferCalls.Select(fileTransferCall => fileTransferCall.CallId)) : "<none>") +
					"',Audio Call IDs='" + (WrappedAudioCalls.Any() ? String.Join(", ", WrappedAudioCalls.Select(call => call.CallId)) : "<none>") +
					"']";

			return result;
		}
	}
}

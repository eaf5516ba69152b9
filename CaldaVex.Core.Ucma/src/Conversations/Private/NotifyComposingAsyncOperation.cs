/*
 * Marks the local user as composing in a private conversation by setting the composing state on
 * the flow of the most recent instant messaging call only. The call is looked up through the
 * shared aggregate state provider when the operation runs. If the provider has been disposed, the
 * operation completes with that exception instead of a result. When there is no recent call, it
 * completes with a null result and changes nothing. Otherwise it raises the composing-change
 * counter by one and then sets the state.
 */
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;

namespace CaldaVex.Core.Ucma.Conversations.Private
{
    internal sealed class NotifyComposingAsyncOperation : AbstractAsyncOperation<object>
    {
        private readonly IPrivateConversationAggregateStateProvider privateConversationAggregateStateProvider;
        private readonly PerformanceCounterBundle counterBundle;

        public NotifyComposingAsyncOperation(
            IPrivateConversationAggregateStateProvider privateConversationAggregateStateProvider,
            PerformanceCounterBundle counterBundle)
        {
            AssertionHelper.NotNull(privateConversationAggregateStateProvider, "privateConversationAggregateStateProvider");
            AssertionHelper.NotNull(counterBundle, "counterBundle");

            this.privateConversationAggregateStateProvider = privateConversationAggregateStateProvider;
            this.counterBundle = counterBundle;
        }

        protected override void DoProcess()
        {
            string remoteUserId = privateConversationAggregateStateProvider.RemoteUserId;
            IWrappedInstantMessagingCall? instantMessagingCall;

            try
            {
                // The null-conditional access folds two cases together: no recent conversation and
                // a conversation without a call both give null and take the skip path below.
                instantMessagingCall = privateConversationAggregateStateProvider.GetMostRecentConversationForInstantMessaging()?.WrappedInstantMessagingCall;
            }
            catch (System.ObjectDisposedException e)
            {
                // Disposal is reported through the operation rather than thrown to the caller, and
                // the return stops any state change.
                CompleteWithException(e);

                return;
            }

            if (instantMessagingCall == null)
            {
                Logger.Verbose("Skipping changing of local composing state in conversation with remote user '{0}' as no calls with flows exist.", remoteUserId);
                CompleteWithResult(null);
                return;
            }
            
            Logger.Verbose("Changing local composing state to composing in conversation with remote user '{0}' on most recent call with flow '{1}'.", remoteUserId, instantMessagingCall.CallId);

            // The counter rises by exactly one because only a single call is touched, unlike the
            // idle operation, which counts every call.
            counterBundle.LocalPrivateComposingStateChangesCounter.Increment(1);
            instantMessagingCall.Flow.LocalComposingState = WrappedComposingState.Composing;

            CompleteWithResult(null);
        }
    }
}

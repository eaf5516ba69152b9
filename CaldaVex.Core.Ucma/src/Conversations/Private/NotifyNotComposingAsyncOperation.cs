/*
 * Marks the local user as idle in a private conversation by setting the composing state to idle on
 * every instant messaging call with a flow, not just the most recent one. The calls are copied
 * into a list once, so the count and the loop see the same snapshot. A disposed provider completes
 * the operation with that exception. An empty list completes with a null result and no changes.
 * Otherwise the composing-change counter is raised by the number of calls, and then each flow is
 * set to idle in turn.
 */
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;

namespace CaldaVex.Core.Ucma.Conversations.Private
{
    internal sealed class NotifyNotComposingAsyncOperation : AbstractAsyncOperation<object?>
    {
        private readonly IPrivateConversationAggregateStateProvider privateConversationAggregateStateProvider;
        private readonly PerformanceCounterBundle counterBundle;

        public NotifyNotComposingAsyncOperation(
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
            ICollection<IWrappedInstantMessagingCall> instantMessagingCallsWithFlow;

            try
            {
                // ToList enumerates inside the try, so an ObjectDisposedException thrown during
                // enumeration is also caught here rather than in the loop below.
                instantMessagingCallsWithFlow = privateConversationAggregateStateProvider.GetAllInstantMessagingCallsWithFlow().ToList();
            }
            catch (System.ObjectDisposedException e)
            {
                CompleteWithException(e);

                return;
            }

            var instantMessagingCallsWithFlowCount = instantMessagingCallsWithFlow.Count;

            // With no calls there is no flow to update, and completing with null keeps the
            // operation successful, as the composing operation does when no call is found.
            if (instantMessagingCallsWithFlowCount == 0)
            {
                Logger.Verbose("Skipping changing of local composing state to idle in conversation with remote user '{0}' as no calls with flow exist.", remoteUserId, instantMessagingCallsWithFlowCount);
                CompleteWithResult(null);

                return;
            }

            Logger.Verbose("Changing local composing state to idle in conversation with remote user '{0}' by setting idle on all calls with flows - total '{1}'.", remoteUserId, instantMessagingCallsWithFlowCount);

            // The counter is raised by the call count in one step: for example, three calls with
            // flows add 3, one for each state change made below.
            counterBundle.LocalPrivateComposingStateChangesCounter.Increment(instantMessagingCallsWithFlowCount);

            foreach (var wrappedCall in instantMessagingCallsWithFlow)
            {
                Logger.Verbose("Setting idle composing state on call '{0}' with remote user '{1}'.", wrappedCall.CallId, remoteUserId);
                // The null-forgiving operator relies on GetAllInstantMessagingCallsWithFlow
                // returning only calls whose Flow is set.
                wrappedCall.Flow!.LocalComposingState = WrappedComposingState.Idle;
            }

            CompleteWithResult(null);
        }
    }
}

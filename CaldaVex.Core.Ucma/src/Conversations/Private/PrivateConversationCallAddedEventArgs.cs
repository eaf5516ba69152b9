/*
 * Carries the call that was added to a private conversation to event handlers; the call is
 * asserted non-null when the arguments are created.
 */
using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;

namespace CaldaVex.Core.Ucma.Conversations.Private
{
    internal sealed class PrivateConversationCallAddedEventArgs : EventArgs
    {
        public PrivateConversationCallAddedEventArgs(IWrappedCall call)
        {
            AssertionHelper.NotNull(call, "call");

            Call = call;
        }

        public IWrappedCall Call { get; }
    }
}

/*
 * Carries the composing states taken from a delta by one flush, keyed by user id with true for
 * composing. The dictionary is stored as given, so Flush passes in its own fresh copy.
 */
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.ComposingStates
{
    internal sealed class ConversationComposingStateUpdate
    {
        public ConversationComposingStateUpdate(IDictionary<string, bool> composingStates)
        {
            AssertionHelper.NotNull(composingStates, "composingStates");

            ComposingStates = composingStates;
        }

        public IDictionary<string, bool> ComposingStates { get; }
    }
}

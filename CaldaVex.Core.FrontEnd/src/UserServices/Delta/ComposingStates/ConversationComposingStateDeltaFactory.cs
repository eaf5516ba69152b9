/*
 * Creates a ConversationComposingStateDelta bound to the given composing-state model, rejecting a
 * null model before the delta subscribes to it.
 */
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Model.ComposingStates;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.ComposingStates
{
    internal sealed class ConversationComposingStateDeltaFactory
        : IConversationComposingStateDeltaFactory
    {
        public IConversationComposingStateDelta CreateConversationComposingStateDelta(
            IConversationComposingStateModel composingStateModel)
        {
            AssertionHelper.NotNull(composingStateModel, "composingStateModel");

            return new ConversationComposingStateDelta(composingStateModel);
        }
    }
}

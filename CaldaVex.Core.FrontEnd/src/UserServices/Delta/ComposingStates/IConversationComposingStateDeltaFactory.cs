using CaldaVex.Core.FrontEnd.UserServices.Model.ComposingStates;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.ComposingStates
{
    /// <summary>
    /// Builds one composing-state delta per conversation model; the caller disposes the returned
    /// delta.
    /// </summary>
    internal interface IConversationComposingStateDeltaFactory
    {
        /// <summary>
        /// Create an <see cref="IConversationComposingStateDelta"/>.
        /// </summary>
        /// <param name="composingStateModel">
        /// The <see cref="IConversationComposingStateModel"/> to create the delta from.
        /// </param>
        /// <returns>
        /// An instance of an <see cref="IConversationComposingStateDelta"/>.
        /// </returns>
        IConversationComposingStateDelta CreateConversationComposingStateDelta(IConversationComposingStateModel composingStateModel);
    }
}

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.ComposingStates
{
    /// <summary>
    /// Holds one composing-state delta per conversation and raises DeltaChanged when any of them changes.
    /// </summary>
    internal interface IConversationComposingStateDeltaCollection : IRevertableDeltaCollection<IConversationComposingStateDelta, object>
    {
    }
}

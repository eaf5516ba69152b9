namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Messages
{
    /// <summary>
    /// Holds one message-summary delta per conversation and raises DeltaChanged when any of them changes.
    /// </summary>
    internal interface IConversationMessageSummaryDeltaCollection : IRevertableDeltaCollection<IConversationMessageSummaryDelta, object>
    {
    }
}

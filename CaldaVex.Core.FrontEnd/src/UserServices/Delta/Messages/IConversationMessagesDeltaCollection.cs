namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Messages
{
    /// <summary>
    /// Holds one messages delta per conversation and raises DeltaChanged, with the given reason
    /// metadata, when any of them changes.
    /// </summary>
    internal interface IConversationMessagesDeltaCollection<TDeltaChangedReasonMetadata>
        : IRevertableDeltaCollection<IConversationMessagesDelta, TDeltaChangedReasonMetadata>
    {
    }
}

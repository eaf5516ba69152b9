namespace CaldaVex.Core.FrontEnd.UserServices.Delta.MultipartyChats
{
    /// <summary>
    /// Holds one delta per multiparty chat and raises DeltaChanged when any of them changes.
    /// </summary>
    internal interface IMultipartyChatDeltaCollection : IRevertableDeltaCollection<IMultipartyChatDelta, object>
    {
    }
}

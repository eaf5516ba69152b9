namespace CaldaVex.Core.FrontEnd.UserServices.Delta.PrivateChats
{
    /// <summary>
    /// Holds one chat-state delta per private chat and raises DeltaChanged when any of them changes.
    /// </summary>
    internal interface IPrivateChatStateDeltaCollection : IRevertableDeltaCollection<IPrivateChatStateDelta, object>
    {
    }
}

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.GroupParticipants
{
    /// <summary>
    /// Holds one participants delta per group and raises DeltaChanged when any of them changes.
    /// </summary>
    internal interface IGroupParticipantsDeltaCollection : IRevertableDeltaCollection<IGroupParticipantsDelta, object>
    {
    }
}

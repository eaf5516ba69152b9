namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Groups
{
    /// <summary>
    /// Holds one delta per group model and raises DeltaChanged when any of them changes.
    /// </summary>
    internal interface IGroupDeltaCollection : IRevertableDeltaCollection<IGroupDelta, object>
    {
    }
}

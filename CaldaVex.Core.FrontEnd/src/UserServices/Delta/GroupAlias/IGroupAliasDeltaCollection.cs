namespace CaldaVex.Core.FrontEnd.UserServices.Delta.GroupAlias
{
    /// <summary>
    /// Holds one alias delta per group and raises DeltaChanged when any of them changes.
    /// </summary>
    internal interface IGroupAliasDeltaCollection : IRevertableDeltaCollection<IGroupAliasDelta, object>
    {
    }
}

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Filters
{
    /// <summary>
    /// Holds one messages delta per filter and relays each filter delta's change event.
    /// </summary>
    internal interface IFilterMessagesDeltaCollection : IDeltaCollection<IFilterMessagesDelta, object>
    {
    }
}

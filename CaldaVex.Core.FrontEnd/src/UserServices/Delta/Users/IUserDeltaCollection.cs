namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Users
{
    /// <summary>
    /// Holds one delta per user model and raises DeltaChanged when any of them changes.
    /// </summary>
    internal interface IUserDeltaCollection : IRevertableDeltaCollection<IUserDelta, object>
    {
    }
}

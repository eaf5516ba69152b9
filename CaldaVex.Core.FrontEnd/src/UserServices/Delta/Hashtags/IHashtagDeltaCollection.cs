namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Hashtags
{
    /// <summary>
    /// Holds one hashtag delta per conversation and raises DeltaChanged when any of them changes.
    /// </summary>
    internal interface IHashtagDeltaCollection : IRevertableDeltaCollection<IHashtagDelta, object>
    {
    }
}

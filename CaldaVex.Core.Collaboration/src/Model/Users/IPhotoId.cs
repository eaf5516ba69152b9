namespace CaldaVex.Core.Collaboration.Model.Users
{
    /// <summary>
    /// Identifies a user's photo and where it can be downloaded from; the connector serializes
    /// and deserializes it.
    /// </summary>
    public interface IPhotoId
    {
    }
}

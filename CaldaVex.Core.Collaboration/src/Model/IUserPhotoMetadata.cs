namespace CaldaVex.Core.Collaboration.Model
{
    /// <summary>
    /// An item of metadata describing a downloaded user photo (such as its media type).
    /// </summary>
    public interface IUserPhotoMetadata
    {
    }
}

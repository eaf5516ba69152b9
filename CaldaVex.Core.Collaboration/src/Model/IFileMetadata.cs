namespace CaldaVex.Core.Collaboration.Model
{
    /// <summary>
    /// An item of metadata describing a transferred file (name, size, content, ...).
    /// </summary>
    public interface IFileMetadata
    {
    }
}

namespace CaldaVex.Core.FrontEnd.UserServices.FileTransfer
{
    using Collaboration.Model;

    /// <summary>
    /// Turns file ids into strings and back, for use in download tokens; Deserialize must accept
    /// whatever Serialize produced.
    /// </summary>
    public interface IFileIdSerializer
    {
        /// <summary>
        /// Serializes a file id to a string.
        /// </summary>
        /// <param name="fileId">The file id to serialize.</param>
        /// <returns>The serialized file id string.</returns>
        string Serialize(IFileId fileId);

        /// <summary>
        /// Deserializes a file id from serialized string.
        /// </summary>
        /// <param name="serializedFileId">The serialized file id string to deserialize.</param>
        /// <returns>The deserialized file id.</returns>
        IFileId Deserialize(string serializedFileId);
    }
}

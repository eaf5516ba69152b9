namespace CaldaVex.Core.Ucma.UserPhotos
{
    using System.Collections.Generic;
    using System.IO;

    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Collaboration.Model;
    using CaldaVex.Core.Common.Runtime;

    /// <summary>
    /// Represents a user photo initialization result for an Active Directory-sourced photo, whose
    /// bytes are already in memory.
    /// </summary>
    internal sealed class ActiveDirectoryUserPhotoDownloadInitializationResult : IUserPhotoDownloadInitializationResult
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ActiveDirectoryUserPhotoDownloadInitializationResult"/> class.
        /// </summary>
        /// <param name="photo">
        /// The photo bytes.
        /// </param>
        /// <param name="metadata">
        /// The metadata of the photo.
        /// </param>
        public ActiveDirectoryUserPhotoDownloadInitializationResult(byte[] photo, IEnumerable<IUserPhotoMetadata> metadata)
        {
            AssertionHelper.NotNull(photo, "photo");
            AssertionHelper.NotNull(metadata, "metadata");

            this.UserPhotoStream = new MemoryStream(photo, false);
            this.Metadata = metadata;
        }

        /// <summary>
        /// Gets the user photo stream available for download.
        /// </summary>
        public Stream UserPhotoStream { get; }

        /// <summary>
        /// Gets the metadata of the photo.
        /// </summary>
        public IEnumerable<IUserPhotoMetadata> Metadata { get; }

        /// <summary>
        /// Releases the photo stream.
        /// </summary>
        public void NotifyOfCompletion()
        {
            this.UserPhotoStream.Dispose();
        }

        /// <summary>
        /// Returns a string representation of this class.
        /// </summary>
        /// <returns>
        /// The string.
        /// </returns>
        public override string ToString()
        {
            return "[Active Directory User Photo Download Initialization Result: " +
                $"Metadata='{string.Join(",", this.Metadata)}']";
        }
    }
}

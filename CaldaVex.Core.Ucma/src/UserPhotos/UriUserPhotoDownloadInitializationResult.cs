namespace CaldaVex.Core.Ucma.UserPhotos
{
    using System.Collections.Generic;
    using System.IO;

    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Collaboration.Model;
    using CaldaVex.Core.Common.Network.Http;
    using CaldaVex.Core.Common.Runtime;

    /// <summary>
    /// Represents a user photo initialization result for a URI-sourced photo.
    /// </summary>
    internal sealed class UriUserPhotoDownloadInitializationResult : IUserPhotoDownloadInitializationResult
    {
        /// <summary>
        /// The wrapped HTTP stream response data.
        /// </summary>
        private readonly HttpStreamResponseData httpStreamResponseData;

        /// <summary>
        /// Initializes a new instance of the <see cref="UriUserPhotoDownloadInitializationResult"/> class.
        /// </summary>
        /// <param name="httpStreamResponseData">
        /// The wrapped HTTP stream response data.
        /// </param>
        /// <param name="metadata">
        /// The metadata of the photo.
        /// </param>
        public UriUserPhotoDownloadInitializationResult(HttpStreamResponseData httpStreamResponseData, IEnumerable<IUserPhotoMetadata> metadata)
        {
            // Both arguments are required because the stream property and ToString read them
            // without further checks.
            AssertionHelper.NotNull(httpStreamResponseData, "httpStreamResponseData");
            AssertionHelper.NotNull(metadata, "metadata");

            this.httpStreamResponseData = httpStreamResponseData;

            this.Metadata = metadata;
        }

        /// <summary>
        /// Gets the user photo stream available for download.
        /// </summary>
        public Stream UserPhotoStream
        {
            // The stream belongs to the wrapped response and is readable only until
            // NotifyOfCompletion disposes it.
            get { return this.httpStreamResponseData.Data; }
        }

        /// <summary>
        /// Gets the metadata of the photo.
        /// </summary>
        public IEnumerable<IUserPhotoMetadata> Metadata { get; }

        /// <summary>
        /// Notifies the URI-specific photo downloader providing this result that the caller has completed its work.
        /// </summary>
        /// <remarks>
        /// Use this method to release acquired resources that are only valid in the context of an active download.
        /// </remarks>
        public void NotifyOfCompletion()
        {
            // Disposing the response also closes the photo stream, so the caller must finish
            // reading first; nothing else here releases it.
            this.httpStreamResponseData.Dispose();
        }

        /// <summary>
        /// Returns a string representation of this class.
        /// </summary>
        /// <returns>
        /// The string.
        /// </returns>
        public override string ToString()
        {
            // Metadata is joined with commas; a single media type gives one entry and an empty
            // sequence prints Metadata=''.
            return "[URI User Photo Download Initialization Result: " +
                $"Metadata='{string.Join(",", this.Metadata)}']";
        }
    }
}

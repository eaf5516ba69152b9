namespace CaldaVex.Core.Ucma.UserPhotos
{
    using System;

    using CaldaVex.Core.Collaboration.Model.Users;
    using CaldaVex.Core.Common.Runtime;

    /// <summary>
    /// Identifies a user photo published as a web address; it is downloaded from that address.
    /// </summary>
    internal sealed class UriPhotoId : IPhotoId, IEquatable<UriPhotoId>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UriPhotoId"/> class.
        /// </summary>
        /// <param name="photoUri">
        /// The address of the photo.
        /// </param>
        public UriPhotoId(string photoUri)
        {
            AssertionHelper.NotNullOrEmpty(photoUri, "photoUri");

            this.PhotoUri = photoUri;
        }

        /// <summary>
        /// Gets the address of the photo.
        /// </summary>
        public string PhotoUri { get; }

        public bool Equals(UriPhotoId other)
        {
            return other != null && string.Equals(this.PhotoUri, other.PhotoUri, StringComparison.Ordinal);
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as UriPhotoId);
        }

        public override int GetHashCode()
        {
            return StringComparer.Ordinal.GetHashCode(this.PhotoUri);
        }

        public override string ToString()
        {
            return $"[URI Photo ID: Photo URI='{this.PhotoUri}']";
        }
    }
}

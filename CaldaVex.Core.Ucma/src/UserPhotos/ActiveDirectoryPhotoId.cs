namespace CaldaVex.Core.Ucma.UserPhotos
{
    using System;

    using CaldaVex.Core.Collaboration.Model.Users;
    using CaldaVex.Core.Common.Runtime;

    /// <summary>
    /// Identifies a user photo kept in the user's Active Directory account (thumbnailPhoto).
    /// </summary>
    internal sealed class ActiveDirectoryPhotoId : IPhotoId, IEquatable<ActiveDirectoryPhotoId>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ActiveDirectoryPhotoId"/> class.
        /// </summary>
        /// <param name="userId">
        /// The ID of the user whose account holds the photo.
        /// </param>
        public ActiveDirectoryPhotoId(string userId)
        {
            AssertionHelper.NotNullOrEmpty(userId, "userId");

            this.UserId = userId;
        }

        /// <summary>
        /// Gets the ID of the user whose account holds the photo.
        /// </summary>
        public string UserId { get; }

        public bool Equals(ActiveDirectoryPhotoId other)
        {
            return other != null && string.Equals(this.UserId, other.UserId, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as ActiveDirectoryPhotoId);
        }

        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(this.UserId);
        }

        public override string ToString()
        {
            return $"[Active Directory Photo ID: User ID='{this.UserId}']";
        }
    }
}

using System;
using CaldaVex.Core.Common;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Collaboration.Model.Users
{
    /// <summary>
    /// Provides the metadata for a photo ID change event.
    /// </summary>
    public sealed class PhotoIdMetadata : IUserMetadata
    {
        #region Public Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PhotoIdMetadata" /> class.
        /// </summary>
        /// <param name="photoId">
        /// The new <see cref="IPhotoId" />.
        /// </param>
        public PhotoIdMetadata(IPhotoId photoId)
        {
            // A null photo ID is allowed and stands for no photo ID.
            PhotoId = photoId;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The new <see cref="IPhotoId" />.
        /// </summary>
        public IPhotoId PhotoId { get; }

        #endregion
        #region Implementation of ICollaborationMetadata
        /// <summary>
        /// true if the metadata has the same state as the current instance and is of the
        /// same type as the current instance; otherwise, false.
        /// </summary>
        /// <param name="other">
        /// The instance to compare with this instance.
        /// </param>
        /// <returns>
        /// true if the parameter and the current instance are is equal; otherwise, false.
        /// </returns>
        public Boolean Equals(IUserMetadata other)
        {
            var metadata = other as PhotoIdMetadata;

            // Object.Equals handles null on both sides, so two null IDs compare equal, and
            // otherwise the ID's own Equals decides.
            return (metadata != null) && Object.Equals(PhotoId, metadata.PhotoId);
        }
        #endregion
        #region Overrides of Object
        /// <summary>
        /// true if the current instance is equal to the specified instance; otherwise, false.
        /// If <paramref name="obj"/> is an instance of <see cref="PhotoIdMetadata" />,
        /// its state is compared to the current instance's state.
        /// </summary>
        /// <param name="obj">
        /// The instance to compare with this instance.
        /// </param>
        /// <returns>
        /// true if the parameter and the current instance are is equal; otherwise, false.
        /// </returns>
        public override Boolean Equals(Object obj)
        {
            // A null or differently typed obj becomes null after the cast, and the typed Equals
            // then returns false.
            return Equals(obj as PhotoIdMetadata);
        }
        /// <summary>
        /// Serves as a hash code function for a particular type.
        /// Returns the hash code of the current instance's state.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="Object"/>.
        /// </returns>
        public override Int32 GetHashCode()
        {
            // A null ID hashes to the type's hash code, so every null-ID instance gets the same
            // value.
            return PhotoId != null ? PhotoId.GetHashCode() : typeof(PhotoIdMetadata).GetHashCode();
        }
        #endregion
        #region Implementation of ITypeEquatable<IUserMetadata>
        /// <summary>
        /// true if the current instance's type is equal to <paramref name="other"/>'s types; otherwise, false.
        /// </summary>
        /// <param name="other">
        /// The instance to compare with this instance.
        /// </param>
        /// <returns>
        /// true if the parameter and the current instance's types are equal; otherwise, false.
        /// </returns>
        public Boolean TypeEquals(IUserMetadata other)
        {
            // Compares only the type, not the ID, so two instances with different IDs still count
            // as the same kind of change.
            return other is PhotoIdMetadata;
        }
        #endregion
        #region Overrides of Object
        /// <summary>
        /// A string that provides more detail about the current instance than does the compiler-generated ToString
        /// method.
        /// </summary>
        /// <returns>
        /// A string that represents the current instance.
        /// </returns>
        public override String ToString()
        {
            return "[PhotoIdMetadata: " + "PhotoID='" + (PhotoId?.ToString() ?? "<null>") + "']";
        }
        #endregion
    }
}

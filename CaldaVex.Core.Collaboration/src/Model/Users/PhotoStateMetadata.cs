using System;
using CaldaVex.Core.Common;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Collaboration.Model.Users
{
    /// <summary>
    /// Provides the metadata for a photo state change event.
    /// </summary>
    public sealed class PhotoStateMetadata : IUserMetadata
    {
        #region Public Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PhotoStateMetadata" /> class.
        /// </summary>
        /// <param name="isPhotoEnabled">
        /// The user's new photo state.
        /// </param>
        public PhotoStateMetadata(Boolean isPhotoEnabled)
        {
            // The flag is stored as given; there is no unknown state for it.
            IsPhotoEnabled = isPhotoEnabled;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The user's new photo state.
        /// </summary>
        public Boolean IsPhotoEnabled { get; }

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
            var metadata = other as PhotoStateMetadata;

            // Two instances are equal only when both flags are the same.
            return (metadata != null) && (IsPhotoEnabled == metadata.IsPhotoEnabled);
        }
        #endregion
        #region Overrides of Object
        /// <summary>
        /// true if the current instance is equal to the specified instance; otherwise, false.
        /// If <paramref name="obj"/> is an instance of <see cref="PhotoStateMetadata" />,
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
            return Equals(obj as PhotoStateMetadata);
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
            // Only two hash values are possible, one for each flag value.
            return IsPhotoEnabled.GetHashCode();
        }
        #endregion
        #region Implementation of ITypeEquatable<IUserMetadata>
        /// <summary>
        /// true if the current instance's type is equal to <paramref name="other"/>'s type; otherwise, false.
        /// </summary>
        /// <param name="other">
        /// The instance to compare with this instance.
        /// </param>
        /// <returns>
        /// true if the parameter and the current instance's types are equal; otherwise, false.
        /// </returns>
        public Boolean TypeEquals(IUserMetadata other)
        {
            // Compares only the type, not the flag, so true and false still count as the same kind
            // of change.
            return other is PhotoStateMetadata;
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
            // The flag is written as True or False inside quotes.
            return String.Format("[PhotoStateMetadata: IsPhotoEnabled='{0}']", IsPhotoEnabled);
        }
        #endregion
    }
}

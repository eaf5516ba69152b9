using System;
using CaldaVex.Core.Common;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Collaboration.Model.Users
{
    /// <summary>
    /// Provides the metadata for a physical address change event.
    /// </summary>
    public sealed class PhysicalAddressMetadata : IUserMetadata
    {
        #region Public Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PhysicalAddressMetadata" /> class.
        /// </summary>
        /// <param name="physicalAddress">
        /// The new physical address.
        /// </param>
        public PhysicalAddressMetadata(PhysicalAddress physicalAddress)
        {
            // A null address is allowed and stands for no address.
            PhysicalAddress = physicalAddress;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The new physical address.
        /// </summary>
        public PhysicalAddress PhysicalAddress { get; }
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
            var metadata = other as PhysicalAddressMetadata;

            // Object.Equals handles null on both sides, so two null addresses compare equal, and
            // otherwise PhysicalAddress.Equals compares all five fields.
            return (metadata != null) && Object.Equals(metadata.PhysicalAddress, PhysicalAddress);
        }
        #endregion
        #region Overrides of Object
        /// <summary>
        /// true if the current instance is equal to the specified instance; otherwise, false.
        /// If <paramref name="obj"/> is an instance of <see cref="PhysicalAddressMetadata" />,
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
            return Equals(obj as PhysicalAddressMetadata);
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
            // A null address hashes to the hash code of the PhysicalAddress type, so every
            // null-address instance gets the same value.
            return PhysicalAddress != null ? PhysicalAddress.GetHashCode() : typeof(PhysicalAddress).GetHashCode();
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
            // Compares only the type, not the address, so two instances with different addresses
            // still count as the same kind of change.
            return other is PhysicalAddressMetadata;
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
            return "[PhysicalAddressMetadata: " + "PhysicalAddress='" + (PhysicalAddress?.ToString() ?? "<none>") + "']";
        }
        #endregion
    }
}

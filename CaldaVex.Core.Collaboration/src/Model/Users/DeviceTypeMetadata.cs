using System;
using CaldaVex.Core.Common;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Collaboration.Model.Users
{
    /// <summary>
    /// Provides the metadata for a device type change event.
    /// </summary>
    public sealed class DeviceTypeMetadata : IUserMetadata
    {
        #region Public Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceTypeMetadata" /> class.
        /// </summary>
        /// <param name="deviceType">
        /// The user's new <see cref="DeviceType" />.
        /// </param>
        public DeviceTypeMetadata(DeviceType deviceType)
        {
            // Any DeviceType value is stored as given, including one outside the defined members.
            DeviceType = deviceType;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The user's new <see cref="DeviceType" />.
        /// </summary>
        public DeviceType DeviceType { get; }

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
            var metadata = other as DeviceTypeMetadata;

            // Equality compares the enumeration value directly.
            return (metadata != null) && (metadata.DeviceType == DeviceType);
        }
        #endregion
        #region Overrides of Object
        /// <summary>
        /// true if the current instance is equal to the specified instance; otherwise, false.
        /// If <paramref name="obj"/> is an instance of <see cref="DeviceTypeMetadata" />,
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
            return Equals(obj as DeviceTypeMetadata);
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
            // Equal device types give equal hash codes, matching Equals.
            return DeviceType.GetHashCode();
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
            // Compares only the type, not the device type, so two instances with different device
            // types still count as the same kind of change.
            return other is DeviceTypeMetadata;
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
            // The device type is written by its enumeration name, or by its number if the value
            // has no name.
            return String.Format("[DeviceTypeMetadata: DeviceType='{0}']", DeviceType);
        }
        #endregion
    }
}

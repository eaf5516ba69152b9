using System;
using System.Linq;
using CaldaVex.Core.Common;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Collaboration.Model.Users
{
    /// <summary>
    /// Provides the metadata for a time zone bias change event.
    /// </summary>
    public sealed class TimeZoneBiasMetadata : IUserMetadata
    {
        #region Public Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TimeZoneBiasMetadata" /> class.
        /// </summary>
        /// <param name="timeZoneBias">
        /// The time zone bias expressed as the amount of time that needs to be subtracted from local time to obtain
        /// Coordinated Universal Time (UTC).
        /// </param>
        /// <remarks>
        /// For example, the Pacific Standard Time zone - which is 8 hours behind UTC - is represented by the value
        /// <c>TimeSpan.FromHours(8)</c>.
        /// </remarks>
        public TimeZoneBiasMetadata(TimeSpan? timeZoneBias)
        {
            // A null bias means no time zone bias is known; any TimeSpan value, positive or
            // negative, is accepted.
            TimeZoneBias = timeZoneBias;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The time zone bias expressed as the amount of time that needs to be subtracted from local time to obtain
        /// Coordinated Universal Time (UTC).
        /// </summary>
        /// <remarks>
        /// For example, the Pacific Standard Time zone - which is 8 hours behind UTC - is represented by the value
        /// <c>TimeSpan.FromHours(8)</c>.
        /// </remarks>
        public TimeSpan? TimeZoneBias { get; }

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
            var metadata = other as TimeZoneBiasMetadata;

            // Lifted nullable comparison: two nulls compare equal, and null never equals a value,
            // so an unknown bias differs from a bias of zero.
            return (metadata != null) && (metadata.TimeZoneBias == TimeZoneBias);
        }
        #endregion
        #region Overrides of Object
        /// <summary>
        /// true if the current instance is equal to the specified instance; otherwise, false.
        /// If <paramref name="obj"/> is an instance of <see cref="TimeZoneBiasMetadata" />,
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
            return Equals(obj as TimeZoneBiasMetadata);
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
            // A null bias hashes to the type's hash code, so every unknown-bias instance gets the
            // same value.
            return TimeZoneBias != null ? TimeZoneBias.GetHashCode() : typeof(TimeZoneBiasMetadata).GetHashCode();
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
            // Compares only the type, not the bias, so two instances with different biases still
            // count as the same kind of change.
            return other is TimeZoneBiasMetadata;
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
            return "[TimeZoneBiasMetadata: " + "TimeZoneBias='" + (TimeZoneBias?.ToString() ?? "<none>") + "']";
        }
        #endregion
    }
}

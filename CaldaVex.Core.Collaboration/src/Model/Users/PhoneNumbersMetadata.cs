using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Collaboration.Model.Users
{
    /// <summary>
    /// Provides the metadata for a phone numbers change event.
    /// </summary>
    public sealed class PhoneNumbersMetadata : IUserMetadata
    {
        #region Public Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PhoneNumbersMetadata" /> class.
        /// </summary>
        /// <param name="phoneNumbers">
        /// The user's phone numbers.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="phoneNumbers" /> is null.
        /// </exception>
        public PhoneNumbersMetadata(IEnumerable<PhoneNumber> phoneNumbers)
        {
            // A null sequence is rejected; an empty sequence is accepted and means the user has no
            // numbers.
            AssertionHelper.NotNull(phoneNumbers, "phoneNumbers");

            // The sequence is kept as given, not copied, so it is enumerated again by Equals,
            // GetHashCode and ToString.
            PhoneNumbers = phoneNumbers;
        }


        #endregion

        #region Public Properties

        /// <summary>
        /// The user's phone numbers.
        /// </summary>
        public IEnumerable<PhoneNumber> PhoneNumbers { get; }

        #endregion

        #region ICollaborationMetadata Implementation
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
            var metadata = other as PhoneNumbersMetadata;

            // Order matters: the same numbers in a different order compare unequal. Elements are
            // compared with PhoneNumber.Equals.
            return (metadata != null) && metadata.PhoneNumbers.SequenceEqual(PhoneNumbers);
        }
        #endregion
        #region Overrides of Object
        /// <summary>
        /// true if the current instance is equal to the specified instance; otherwise, false.
        /// If <paramref name="obj"/> is an instance of <see cref="PhoneNumbersMetadata" />,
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
            return Equals(obj as PhoneNumbersMetadata);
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
            // Each number is added in sequence order, matching the order-sensitive SequenceEqual
            // in Equals.
            var builder = new HashCodeBuilder();

            foreach (var phoneNumber in PhoneNumbers)
            {
                builder.AddItem(phoneNumber);
            }

            return builder.Result;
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
            // Compares only the type, so two lists with different numbers still count as the same
            // kind of change.
            return other is PhoneNumbersMetadata;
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
            return "[PhoneNumbersMetadata: Phone Numbers='" + (PhoneNumbers.Any() ? String.Join(", ", PhoneNumbers) : "<none>") + "]";
        }
        #endregion
    }
}

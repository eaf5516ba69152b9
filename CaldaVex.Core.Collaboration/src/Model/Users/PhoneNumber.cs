using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Collaboration.Model.Users
{
    /// <summary>
    /// Represents a phone number type that is associated with a phone number.
    /// </summary>
    public sealed class PhoneNumber : IEquatable<PhoneNumber>
    {
        #region Public Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PhoneNumber" /> class.
        /// </summary>
        /// <param name="number">
        /// The number.
        /// </param>
        /// <param name="phoneType">
        /// The phone type.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="number" /> is null.
        /// </exception>
        public PhoneNumber(String number, PhoneType phoneType)
        {
            // A null number is rejected, so Equals and GetHashCode can use Number without null
            // checks; an empty number is accepted.
            AssertionHelper.NotNull(number, "number");

            Number = number;
            PhoneType = phoneType;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The number.
        /// </summary>
        public String Number { get; }

        /// <summary>
        /// The phone type.
        /// </summary>
        public PhoneType PhoneType { get; }

        #endregion


        #region Implementation of IEquatable<PhoneNumber>
        /// <summary>
        /// true if the current instance is the same in all ways to the parameter;
        /// otherwise, it's false.
        /// </summary>
        /// <param name="other">
        /// The instance to compare with this instance.
        /// </param>
        /// <returns>
        /// true if the parameter and the current instance are the same; otherwise, false.
        /// </returns>
        public Boolean Equals(PhoneNumber other)
        {
            // The number is compared first with ordinal comparison, so numbers that differ only in
            // formatting, such as spaces or dashes, are unequal.
            if ((other != null) && Number.Equals(other.Number, StringComparison.Ordinal))
                return PhoneType.Equals(other.PhoneType);

            // Reached when other is null or the numbers differ; the phone type is then not
            // compared.
            return false;
        }

        /// <summary>
        /// true if the current instance is equal to the specified instance; otherwise, false.
        /// If <paramref name="obj"/> is an instance of <see cref="PhoneNumber" />,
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
            var other = obj as PhoneNumber;

            return Equals(other);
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
            var builder = new HashCodeBuilder();

            // Both fields that Equals compares go into the hash, so equal numbers always give
            // equal hash codes.
            builder.AddItems(Number, PhoneType);

            return builder.Result;
        }
        /// <summary>
        /// A string that provides more detail about the current instance than does the compiler-generated ToString
        /// method.
        /// </summary>
        /// <returns>
        /// A string that represents the current instance.
        /// </returns>
        public override String ToString()
        {
            // Example output: [PhoneNumber: Number='555 0100', PhoneType='Work'] when the phone
            // type has a member named Work.
            return String.Format("[PhoneNumber: Number='{0}', PhoneType='{1}']", Number, PhoneType);
        }
        #endregion
    }
}

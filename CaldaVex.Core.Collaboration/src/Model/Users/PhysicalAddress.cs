using System;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Collaboration.Model.Users
{
    /// <summary>
    /// Represents a user's physical address.
    /// </summary>
    public sealed class PhysicalAddress : IEquatable<PhysicalAddress>
    {
        #region Public Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PhysicalAddress" /> class.
        /// </summary>
        /// <param name="cityCode">
        /// The city code.
        /// </param>
        /// <param name="country">
        /// The country.
        /// </param>
        /// <param name="state">
        /// The state.
        /// </param>
        /// <param name="street">
        /// The street.
        /// </param>
        /// <param name="zipCode">
        /// The zip code.
        /// </param>
        public PhysicalAddress(String cityCode, String country, String state, String street, String zipCode)
        {
            // No field is checked, so any of the five can be null or empty.
            CityCode = cityCode;
            Country = country;
            State = state;
            Street = street;
            ZipCode = zipCode;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The city code.
        /// </summary>
        public String CityCode { get; }

        /// <summary>
        /// The country.
        /// </summary>
        public String Country { get; }

        /// <summary>
        /// The state.
        /// </summary>
        public String State { get; }

        /// <summary>
        /// The street.
        /// </summary>
        public String Street { get; }

        /// <summary>
        /// The zip code.
        /// </summary>
        public String ZipCode { get; }

        #endregion


        #region Implementation of IEquatable<PhysicalAddress>
        /// <summary>
        /// true if <paramref name="other"/> is the same as the current instance; otherwise, false.
        /// </summary>
        /// <param name="other">
        /// The object to compare with the current instance.
        /// </param>
        public Boolean Equals(PhysicalAddress other)
        {
            // All five fields must match with ordinal comparison; a null field equals only another
            // null in the same field.
            return other != null
                && String.Equals(other.CityCode, this.CityCode, StringComparison.Ordinal)
                && String.Equals(other.Country, this.Country, StringComparison.Ordinal)
                && String.Equals(other.State, this.State, StringComparison.Ordinal)
                && String.Equals(other.Street, this.Street, StringComparison.Ordinal)
                && String.Equals(other.ZipCode, this.ZipCode, StringComparison.Ordinal);
        }
        #endregion
        #region Overrides of Object
        /// <summary>
        /// true if <paramref name="obj"/> is the same as the current instance; otherwise, false.
        /// </summary>
        /// <param name="obj">
        /// The object to compare with the current instance.
        /// </param>
        public override Boolean Equals(Object obj)
        {
            // A null or differently typed obj becomes null after the cast, and the typed Equals
            // then returns false.
            var other = obj as PhysicalAddress;

            return Equals(other);
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>
        /// A 32-bit signed integer that is the hash
        /// code for this instance.
        /// </returns>
        public override Int32 GetHashCode()
        {
            // The same five fields that Equals compares go into the hash, so equal addresses
            // always give equal hash codes.
            return new HashCodeBuilder().AddItems(CityCode, Country, State, Street, ZipCode).Result;
        }

        /// <summary>
        /// A string that provides more detail about the current instance than does the compiler-generated ToString method.
        /// </summary>
        /// <returns>
        /// A string that represents the current instance.
        /// </returns>
        public override String ToString()
        {
            return "[Physical Address: Street='" + (Street ?? "<none>")
                                    + "', CityCode='" + (CityCode ?? "<none>")
                                    + "', State='" + (State ?? "<none>")
                                    + "', Country='" + (Country ?? "<none>")
                                    + "', ZipCode='" + (ZipCode ?? "<none>")
                                    + "']";
        }
        #endregion
    }
}

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence
{
    /// <summary>
    /// Composite class that describes user address information in Microsoft Skype for Business Online and management client through the Unified Communications Managed API (UCMA) 5.0 Core SDK.
    /// </summary>
    public sealed class WrappedPhysicalAddress
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WrappedPhysicalAddress"/> class.
        /// </summary>
        /// <param name="addressType">A value that specifies the type of the address.</param>
        /// <param name="cityCode">The city code.</param>
        /// <param name="country">The name of the country.</param>
        /// <param name="state">The name of the state or region.</param>
        /// <param name="street">The street address.</param>
        /// <param name="zipCode">The postal code.</param>
        public WrappedPhysicalAddress(string addressType, string cityCode, string country, string state, string street, string zipCode)
        {
            // Every address part is optional and may be null; no format is checked.
            this.AddressType = addressType;
            this.CityCode = cityCode;
            this.Country = country;
            this.State = state;
            this.Street = street;
            this.ZipCode = zipCode;
        }

        /// <summary>
        /// Gets the value that specifies the type of the address.
        /// </summary>
        public string AddressType { get; }

        /// <summary>
        /// Gets the city code.
        /// </summary>
        public string CityCode { get; }

        /// <summary>
        /// Gets the country.
        /// </summary>
        public string Country { get; }

        /// <summary>
        /// Gets the name of the state or region.
        /// </summary>
        public string State { get; }

        /// <summary>
        /// Gets the street address.
        /// </summary>
        public string Street { get; }

        /// <summary>
        /// Gets the postal code.
        /// </summary>
        public string ZipCode { get; }
    }
}

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence
{
    /// <summary>
    /// Composite class that describes information that is stored about a phone number type in
    /// Microsoft Skype for Business Online and management client through the Unified Communications
    /// Managed API (UCMA) 5.0 Core SDK.
    /// </summary>
    public sealed class WrappedPhoneNumber
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WrappedPhoneNumber"/> class.
        /// </summary>
        /// <param name="uri">The uniform resource identifier (URI) that is associated with the phone.</param>
        /// <param name="phoneType">The phone type that is associated with the phone.</param>
        public WrappedPhoneNumber(string uri, string phoneType)
        {
            // Both values are free-form strings and are not checked.
            this.Uri = uri;
            this.PhoneType = phoneType;
        }

        /// <summary>
        /// Gets the uniform resource identifier (URI) that is associated with the phone
        /// </summary>
        /// <value>
        /// A <see cref="string"/> that contains the uniform resource identifier (URI) that is associated with the phone.
        /// </value>
        public string Uri { get; }

        /// <summary>
        /// Gets the phone type that is associated with the phone.
        /// </summary>
        /// <value>
        /// An <see cref="string"/> value that is associated with the phone.
        /// </value>
        public string PhoneType { get; }
    }
}

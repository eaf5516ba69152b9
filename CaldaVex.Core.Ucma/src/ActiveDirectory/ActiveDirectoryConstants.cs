namespace CaldaVex.Core.Ucma.ActiveDirectory
{
    /// <summary>
    /// LDAP attribute names read from user accounts. They must match the directory schema exactly.
    /// The SIP address attribute is stored with its "sip:" prefix, so compare it against
    /// IdProtocols.User-style IDs without stripping the prefix. Only SMTP entries of proxyAddresses
    /// are used for email search.
    /// </summary>
    public static class ActiveDirectoryConstants
    {
        /// <summary>
        /// The primary user address of the SIP account, if any.
        /// </summary>
        /// <remarks>
        /// This will be prefixed with the "sip:" protocol identifier.
        /// </remarks>
        public const string SipAddressAttributeName = "msRTCSIP-PrimaryUserAddress";

        /// <summary>
        /// <b>true</b> if the SIP account is enabled for usage with Skype for Business, <b>false</b> otherwise.
        /// </summary>
        public const string SipEnabledAttributeName = "msRTCSIP-UserEnabled";

        /// <summary>
        /// The display name of the account.
        /// </summary>
        public const string DisplayNameAttributeName = "displayname";

        /// <summary>
        /// The list of proxy addresses information that is used to determine where to send messages addressed to this user.
        /// At least one address must be SMTP to be leveraged for email search.
        /// </summary>
        public const string ProxyAddressesAttributeName = "proxyAddresses";

        /// <summary>
        /// The email address associated with the account.
        /// </summary>
        public const string EmailAttributeName = "mail";

        /// <summary>
        /// The mobile phone number associated with the account.
        /// </summary>
        public const string MobilePhoneNumberAttributeName = "mobile";

        /// <summary>
        /// The home phone number associated with the account.
        /// </summary>
        public const string HomePhoneNumberAttributeName = "homePhone";

        /// <summary>
        /// The IP phone number associated with the account.
        /// </summary>
        public const string IPPhoneNumberAttributeName = "ipPhone";

        /// <summary>
        /// The work phone number associated with the account.
        /// </summary>
        public const string WorkPhoneNumberAttributeName = "telephoneNumber";

        /// <summary>
        /// The first name (given name) associated with the account.
        /// </summary>
        public const string FirstNameAttributeName = "givenName";

        /// <summary>
        /// The last name (surname) associated with the account.
        /// </summary>
        public const string LastNameAttributeName = "sn";

        /// <summary>
        /// The photo thumbnail associated with the account.
        /// </summary>
        public const string ThumbnailPhotoAttributeName = "thumbnailPhoto";
    }
}

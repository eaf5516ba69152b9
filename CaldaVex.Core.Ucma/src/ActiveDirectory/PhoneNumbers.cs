namespace CaldaVex.Core.Ucma.ActiveDirectory
{
    /// <summary>
    /// The sanitized phone numbers read from one user's directory entry. A number the entry lacks
    /// is null.
    /// </summary>
    internal sealed class PhoneNumbers
    {
        /// <param name="mobilePhoneNumber">The "mobile" attribute.</param>
        /// <param name="homePhoneNumber">The "homePhone" attribute.</param>
        /// <param name="ipPhoneNumber">The "ipPhone" attribute.</param>
        /// <param name="workPhoneNumber">The "telephoneNumber" attribute.</param>
        public PhoneNumbers(string mobilePhoneNumber, string homePhoneNumber, string ipPhoneNumber, string workPhoneNumber)
        {
            this.MobilePhoneNumber = mobilePhoneNumber;
            this.HomePhoneNumber = homePhoneNumber;
            this.IpPhoneNumber = ipPhoneNumber;
            this.WorkPhoneNumber = workPhoneNumber;
        }

        public string MobilePhoneNumber { get; }

        public string HomePhoneNumber { get; }

        public string IpPhoneNumber { get; }

        public string WorkPhoneNumber { get; }

        public override string ToString()
        {
            return $"[Phone Numbers: Mobile='{this.MobilePhoneNumber}', Home='{this.HomePhoneNumber}', IP='{this.IpPhoneNumber}', Work='{this.WorkPhoneNumber}']";
        }
    }
}

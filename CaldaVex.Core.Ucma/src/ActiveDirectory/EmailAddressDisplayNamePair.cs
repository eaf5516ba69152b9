namespace CaldaVex.Core.Ucma.ActiveDirectory
{
    /// <summary>
    /// The email address and display name read from one user's directory entry. Either may be
    /// null when the entry lacks the attribute.
    /// </summary>
    internal sealed class EmailAddressDisplayNamePair
    {
        public EmailAddressDisplayNamePair(string emailAddress, string displayName)
        {
            this.EmailAddress = emailAddress;
            this.DisplayName = displayName;
        }

        public string EmailAddress { get; }

        public string DisplayName { get; }

        public override string ToString()
        {
            return $"[Email Address Display Name Pair: Email Address='{this.EmailAddress}', Display Name='{this.DisplayName}']";
        }
    }
}

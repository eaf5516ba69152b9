namespace CaldaVex.Core.Ucma.UserPhotos
{
    using System;

    using CaldaVex.Core.Collaboration.Model.Users;
    using CaldaVex.Core.Common.Runtime;

    /// <summary>
    /// Identifies a user photo kept in the user's Exchange mailbox. The hash changes whenever the
    /// photo does.
    /// </summary>
    internal sealed class ExchangePhotoId : IPhotoId, IEquatable<ExchangePhotoId>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExchangePhotoId"/> class.
        /// </summary>
        /// <param name="emailAddress">
        /// The email address of the mailbox.
        /// </param>
        /// <param name="exchangeBaseUrl">
        /// The Exchange Web Services URL that serves the mailbox.
        /// </param>
        /// <param name="hash">
        /// The hash of the photo.
        /// </param>
        public ExchangePhotoId(string emailAddress, string exchangeBaseUrl, string hash)
        {
            AssertionHelper.NotNullOrEmpty(emailAddress, "emailAddress");
            AssertionHelper.NotNullOrEmpty(exchangeBaseUrl, "exchangeBaseUrl");
            AssertionHelper.NotNullOrEmpty(hash, "hash");

            this.EmailAddress = emailAddress;
            this.ExchangeBaseUrl = exchangeBaseUrl;
            this.Hash = hash;
        }

        /// <summary>
        /// Gets the email address of the mailbox.
        /// </summary>
        public string EmailAddress { get; }

        /// <summary>
        /// Gets the Exchange Web Services URL that serves the mailbox.
        /// </summary>
        public string ExchangeBaseUrl { get; }

        /// <summary>
        /// Gets the hash of the photo.
        /// </summary>
        public string Hash { get; }

        public bool Equals(ExchangePhotoId other)
        {
            return other != null
                && string.Equals(this.EmailAddress, other.EmailAddress, StringComparison.OrdinalIgnoreCase)
                && string.Equals(this.ExchangeBaseUrl, other.ExchangeBaseUrl, StringComparison.OrdinalIgnoreCase)
                && string.Equals(this.Hash, other.Hash, StringComparison.Ordinal);
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as ExchangePhotoId);
        }

        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(this.EmailAddress) ^ StringComparer.Ordinal.GetHashCode(this.Hash);
        }

        public override string ToString()
        {
            return $"[Exchange Photo ID: Email Address='{this.EmailAddress}', Exchange Base URL='{this.ExchangeBaseUrl}', Hash='{this.Hash}']";
        }
    }
}

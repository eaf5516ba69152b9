/*
 * Result of an Autodiscover URL lookup that points to another email address; the constructor
 * rejects a null or empty address through the assertion helper.
 */
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Infrastructure.Exchange.Autodiscovery
{
    internal sealed class EmailAddressRedirectAutodiscoverUrlAutodiscoveryResult : IAutodiscoverUrlAutodiscoveryResult
    {
        public EmailAddressRedirectAutodiscoverUrlAutodiscoveryResult(string emailAddress)
        {
            AssertionHelper.NotNullOrEmpty(emailAddress, nameof(emailAddress));

            this.EmailAddress = emailAddress;
        }

        public string EmailAddress { get; }
    }
}

/*
 * Looks up a user's SIP address in Active Directory and returns a new claims identity that carries
 * it as the SIP address claim. Each subclass supplies the search term through GetSearchTerm.
 * DoClaimsTransformationAsync passes that term to the injected retriever, checks the returned
 * address as a private chat ID, and builds the new identity. Empty values, invalid addresses and
 * Active Directory errors are raised as ClaimsTransformationException with a failure reason, so
 * callers can tell a missing account from an infrastructure fault.
 */
namespace CaldaVex.Core.Ucma.Identity
{
    using System;
    using System.Security.Claims;
    using System.Threading.Tasks;
    using CaldaVex.Core.Collaboration.Model;
    using CaldaVex.Core.Common.ActiveDirectory;
    using CaldaVex.Core.Common.Identity;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Ucma.ActiveDirectory;

    /// <summary> A claims transformation that performs a look up of Active Directory to get the user's SIP address.</summary>
    internal abstract class BaseActiveDirectorySipAddressLookUpClaimsTransformation : BaseClaimsTransformation
    {
        #region Fields
        #region Private Fields

        /// <summary>
        /// Label for the search term, such as "SID" from the SID subclass; it is used only in
        /// exception messages and ToString.
        /// </summary>
        private readonly string                       claimDescription;
        private readonly IActiveDirectorySipAddressRetriever activeDirectorySipAddressRetriever;
        #endregion
        #endregion

        #region Class Methods
        #region Protected Class Methods
        /// <summary>Gets the value to be used as the search term when performing the look up against Active Directory.</summary>
        /// <param name="claimsIdentity">The claims identity containing the search term to use.</param>
        /// <returns>The search term to use.</returns>
        protected abstract string GetSearchTerm(ClaimsIdentity claimsIdentity);

        /// <summary>Transforms the given claims identity.</summary>
        /// <param name="claimsIdentity">The claims identity to transform.</param>
        /// <returns>A task that will complete with a claims identity based on the given claims identity changed to conform to this claims transformation.</returns>
        protected override async Task<ClaimsIdentity> DoClaimsTransformationAsync(ClaimsIdentity claimsIdentity)
        {
            AssertionHelper.NotNull(claimsIdentity, nameof(claimsIdentity));

            // The subclass decides which claim supplies the term; a missing claim gives null or
            // empty, and that is rejected before any directory call is made.
            string searchTerm = GetSearchTerm(claimsIdentity);

            if (string.IsNullOrEmpty(searchTerm))
            {
                throw new ClaimsTransformationException($"Cannot get SIP address from {claimDescription} from claims identity as the search term claim value is empty.", null, ClaimsTransformationFailureReason.InvalidClaimValue);
            }

            try
            {
                // Awaited inside the try block so that an ActiveDirectoryException from the
                // retriever reaches the mapping below.
                string sipAddress = await activeDirectorySipAddressRetriever.GetSipAddressAsync(searchTerm);

                if (string.IsNullOrEmpty(sipAddress))
                {
                    throw new ClaimsTransformationException($"Cannot get SIP address from {claimDescription} for claims identity as the SIP address retrieved from Active Directory is empty.", null, ClaimsTransformationFailureReason.InvalidItem);
                }

                // An ArgumentException from this check is caught below and reported as
                // InvalidItem, because the fault lies in the directory data and not in the
                // incoming claim.
                ChatIdHelper.AssertValid(sipAddress, ChatType.Private);

                Claim sipAddressClaim = new Claim("http://schemas.zalvono.com/identity/claims/sipaddress", sipAddress);

                // Keeps the input's authentication type, so the result is exactly as authenticated
                // as the input was.
                return new ClaimsIdentity(claimsIdentity.Claims.ReplaceClaims(sipAddressClaim), claimsIdentity.AuthenticationType);
            }
            catch (ArgumentException e)
            {
                throw new ClaimsTransformationException($"Failed to retrieve SIP address for {claimDescription} '{searchTerm}' from Active Directory as the returned SIP address value is not valid.", e, ClaimsTransformationFailureReason.InvalidItem);
            }
            catch (ActiveDirectoryException e)
            {
                ClaimsTransformationFailureReason failureReason;

                // Maps directory failures to claims failures: AccountNotFound becomes ItemNotFound
                // and AccountDisabled becomes ItemDisabled. Server, search and topology faults
                // become InternalError; for example, TimeOut becomes InternalError. Any other
                // value becomes Unknown. NoSearchResultsFound falls under InternalError, not
                // ItemNotFound.
                switch (e.FailureReason)
                {
                    case ActiveDirectoryFailureReason.AccountNotFound:
                        failureReason = ClaimsTransformationFailureReason.ItemNotFound;
                        break;

                    case ActiveDirectoryFailureReason.AccountDisabled:
                        failureReason = ClaimsTransformationFailureReason.ItemDisabled;
                        break;

                    case ActiveDirectoryFailureReason.TopologyNotFound:
                    case ActiveDirectoryFailureReason.ServerCommunicationError:
                    case ActiveDirectoryFailureReason.TimeOut:
                    case ActiveDirectoryFailureReason.InvalidSearchParameters:
                    case ActiveDirectoryFailureReason.NullSearchParameters:
                    case ActiveDirectoryFailureReason.NoSearchResultsFound:
                    case ActiveDirectoryFailureReason.InternalError:
                        failureReason = ClaimsTransformationFailureReason.InternalError;
                        break;

                    default:
                        failureReason = ClaimsTransformationFailureReason.Unknown;
                        break;
                }

                // The directory exception is kept as the inner exception, so its own failure
                // reason and details are not lost.
                throw new ClaimsTransformationException($"Failed to retrieve SIP address for {claimDescription} '{searchTerm}' from Active Directory. See the inner exception for details.", e, failureReason);
            }
        }
        #endregion

        #endregion
        #region Constructors
        /// <summary>
        /// Both arguments must be non-null, but claimDescription is only null-checked, so an empty
        /// label is accepted.
        /// </summary>
        protected BaseActiveDirectorySipAddressLookUpClaimsTransformation(IActiveDirectorySipAddressRetriever activeDirectorySipAddressRetriever, string claimDescription)
        {
            AssertionHelper.NotNull(activeDirectorySipAddressRetriever, nameof(activeDirectorySipAddressRetriever));
            AssertionHelper.NotNull(claimDescription, nameof(claimDescription));

            this.activeDirectorySipAddressRetriever = activeDirectorySipAddressRetriever;
            this.claimDescription                   = claimDescription;
        }
        #endregion

        #region Conversions
        /// <summary>Returns a <see cref="string" /> that represents the current <see cref="object" />.</summary>
        /// <returns>A <see cref="string" /> that represents the current <see cref="object" />.</returns>
        public override string ToString()
        {
            // Includes the retriever's own ToString so that log output shows which directory
            // source was used.
            return $"['{claimDescription}' To SIP Address Claims Transformation: SIP Address Retriever='{activeDirectorySipAddressRetriever}']";
        }
        #endregion
    }
}

/*
 * Supplies the user ID claim to the base Active Directory SIP address lookup, labelled "User ID":
 * an identity is transformable only when it has that claim, and the first value of that claim
 * becomes the search term.
 */
using CaldaVex.Core.Ucma.ActiveDirectory;
using System.Security.Claims;
using CaldaVex.Core.Common.Identity;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Identity
{
    internal sealed class UserIdToSipAddressClaimsTransformation : BaseActiveDirectorySipAddressLookUpClaimsTransformation
    {
        public UserIdToSipAddressClaimsTransformation(IActiveDirectorySipAddressRetriever activeDirectorySipAddressRetriever) : base(activeDirectorySipAddressRetriever, "User ID")
        {
        }

        protected override string GetSearchTerm(ClaimsIdentity claimsIdentity)
        {
            AssertionHelper.NotNull(claimsIdentity, "claimsIdentity");

            // With several user ID claims, only the first value is searched.
            return claimsIdentity.GetFirstClaimValue("http://schemas.zalvono.com/identity/claims/userid");
        }

        protected override bool IsTransformable(ClaimsIdentity claimsIdentity)
        {
            AssertionHelper.NotNull(claimsIdentity, "claimsIdentity");

            return claimsIdentity.HasClaim("http://schemas.zalvono.com/identity/claims/userid");
        }
    }
}

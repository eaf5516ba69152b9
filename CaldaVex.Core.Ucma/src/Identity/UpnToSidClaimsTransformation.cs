/*
 * A claims transformation that resolves the identity's UPN claim to a Windows SID through the SID
 * provider. It returns a new identity built from the existing claims, run through ReplaceClaims
 * with a SID claim, and keeps the original authentication type. Only identities holding a UPN
 * claim are treated as transformable, and failures surface as ClaimsTransformationException with a
 * failure reason.
 */
using System;
using System.Security.Claims;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Identity;
using CaldaVex.Core.Common.Runtime;
using ClaimTypes = System.IdentityModel.Claims.ClaimTypes;

namespace CaldaVex.Core.Ucma.Identity
{
    internal sealed class UpnToSidClaimsTransformation : BaseClaimsTransformation
    {
        private readonly ISidProvider sidProvider;

        public UpnToSidClaimsTransformation(ISidProvider sidProvider)
        {
            AssertionHelper.NotNull(sidProvider, "sidProvider");

            this.sidProvider = sidProvider;
        }

        public override string ToString()
        {
            return string.Format("[UPN To SID Claims Transformation: SID Provider='{0}']", this.sidProvider);
        }

        protected override bool IsTransformable(ClaimsIdentity claimsIdentity)
        {
            return claimsIdentity.HasClaim(System.IdentityModel.Claims.ClaimTypes.Upn);
        }

        protected override async Task<ClaimsIdentity> DoClaimsTransformationAsync(ClaimsIdentity claimsIdentity)
        {
            AssertionHelper.NotNull(claimsIdentity, "claimsIdentity");

            string upnClaimValue = claimsIdentity.GetFirstClaimValue(System.IdentityModel.Claims.ClaimTypes.Upn);

            // A UPN claim that exists but is null or empty is rejected before any lookup, as
            // UnsupportedSourceValue with no inner exception.
            if (string.IsNullOrEmpty(upnClaimValue))
            {
                throw new ClaimsTransformationException("Cannot resolve the SID of the given UPN as the UPN claim has no value.", null, ClaimsTransformationFailureReason.UnsupportedSourceValue);
            }

            try
            {
                // Only WindowsAccountResolutionException from the provider is translated below;
                // any other exception it throws propagates unchanged.
                string sid = await this.sidProvider.GetSidAsync(upnClaimValue);

                // The result is a new ClaimsIdentity object rather than an edit of the one passed
                // in.
                return new ClaimsIdentity(claimsIdentity.Claims.ReplaceClaims(new Claim(System.IdentityModel.Claims.ClaimTypes.Sid, sid)), claimsIdentity.AuthenticationType);
            }
            catch (WindowsAccountResolutionException windowsDomainResolutionException)
            {
                // An InvalidUserName failure maps to InvalidSourceValue, and every other resolution
                // failure maps to Unknown; callers branch on this reason.
                var failureReason = windowsDomainResolutionException.FailureReason == WindowsAccountResolutionFailureReason.InvalidUserName ? ClaimsTransformationFailureReason.InvalidSourceValue : ClaimsTransformationFailureReason.Unknown;
                throw new ClaimsTransformationException("Could not resolve the SID of the given UPN. See the inner exception for details.", windowsDomainResolutionException, failureReason);
            }
        }
    }
}

/*
 * Turns the user name claim into Windows account claims. The value is parsed by the user name
 * parser. A UPN whose domain belongs to the local forest is kept as a UPN claim. A UPN from
 * elsewhere, or a domain-and-account pair, becomes a Name claim plus a Windows domain claim
 * holding the domain's NetBIOS name from the topology provider. Parser and Active Directory
 * failures are converted into ClaimsTransformationException with a failure reason, and each
 * successful path builds a new identity with the original authentication type.
 */
using System;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using CaldaVex.Core.Common.ActiveDirectory;
using CaldaVex.Core.Common.Identity;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using WinClaimTypes = System.Security.Claims.ClaimTypes;

namespace CaldaVex.Core.Ucma.Identity
{
    internal sealed class UserNameToWindowsAccountClaimsTransformation : BaseClaimsTransformation
    {
        private readonly IActiveDirectoryTopologyProvider activeDirectoryTopologyProvider;
        private readonly IUserNameParser userNameParser;

        public UserNameToWindowsAccountClaimsTransformation(IActiveDirectoryTopologyProvider activeDirectoryTopologyProvider, IUserNameParser userNameParser)
        {
            AssertionHelper.NotNull(activeDirectoryTopologyProvider, "activeDirectoryTopologyProvider");
            AssertionHelper.NotNull(userNameParser, "userNameParser");

            this.userNameParser = userNameParser;
            this.activeDirectoryTopologyProvider = activeDirectoryTopologyProvider;
        }

        public override string ToString()
        {
            return string.Format("[User Name To Windows Account Claims Transformation: Active Directory Toplogy Provider='{0}']", this.activeDirectoryTopologyProvider);
        }

        protected override bool IsTransformable(ClaimsIdentity claimsIdentity)
        {
            AssertionHelper.NotNull(claimsIdentity, "claimsIdentity");

            return claimsIdentity.HasClaim("http://schemas.zalvono.com/identity/claims/username");
        }

        /// <summary>
        /// Not async: the work is synchronous and results are wrapped with Task.FromResult, so the
        /// exceptions below are thrown directly to the caller rather than stored in a returned
        /// task.
        /// </summary>
        protected override Task<ClaimsIdentity> DoClaimsTransformationAsync(ClaimsIdentity claimsIdentity)
        {
            AssertionHelper.NotNull(claimsIdentity, "claimsIdentity");

            string userName = claimsIdentity.GetFirstClaimValue("http://schemas.zalvono.com/identity/claims/username");

            try
            {
                BaseParsedWindowsUserName parsedUserName = this.userNameParser.ParseUserName(userName);

                var parsedUpn = parsedUserName as ParsedUpn;
                if (parsedUpn != null)
                {
                    Logger.Verbose("Determining how to treat UPN '{0}' parsed from user name '{1}' by interrogating Active Directory topology provider '{2}'.", parsedUpn, userName, this.activeDirectoryTopologyProvider);

                    // Only the domain part of the UPN decides which branch runs.
                    bool isLocalForestMember = this.activeDirectoryTopologyProvider.IsUpnDomainMemberOfLocalForest(parsedUpn.DomainName);

                    if (isLocalForestMember)
                    {
                        // User is a member of the local UCWA server's Active Directory forest and therefore we shall preserve the UPN in the claims identity, no transformation need take place.
                        return Task.FromResult(new ClaimsIdentity(claimsIdentity.Claims.ReplaceClaims(new Claim(WinClaimTypes.Upn, parsedUpn.RawUserName)), claimsIdentity.AuthenticationType));
                    }

                    // The Windows domain claim takes the domain's NetBIOS name, as in DOMAIN\account.
                    string domainNetBiosName = this.activeDirectoryTopologyProvider.GetDomainNetBiosName(parsedUpn.DomainName);
                    // Outside the local forest, the UPN's log-on name becomes the Name claim and
                    // the NetBIOS name becomes the Windows domain claim.
                    return Task.FromResult(AugmentClaimsIdentityWithAccountNameAndDomainName(claimsIdentity, parsedUpn.LogOnName, domainNetBiosName));
                }

                var parsedDomainNameAccountNamePair = parsedUserName as ParsedDomainNameAccountNamePair;
                if (parsedDomainNameAccountNamePair != null)
                {
                    Logger.Verbose("Determining how to treat domain name and account name pair '{0}' parsed from user name '{1}' by interrogating Active Directory topology provider '{2}'.", parsedDomainNameAccountNamePair, userName, this.activeDirectoryTopologyProvider);

                    // A domain-and-account pair skips the forest check; its domain part is always
                    // resolved through GetDomainNetBiosName.
                    string domainNetBiosName = this.activeDirectoryTopologyProvider.GetDomainNetBiosName(parsedDomainNameAccountNamePair.DomainName);
                    return Task.FromResult(AugmentClaimsIdentityWithAccountNameAndDomainName(claimsIdentity, parsedDomainNameAccountNamePair.AccountName, domainNetBiosName));
                }

                // Reached only for a parse result that is neither ParsedUpn nor
                // ParsedDomainNameAccountNamePair.
                throw new ClaimsTransformationException(string.Format("Failed to transform claims identity as the user name '{0}' was parsed as an unrecognized type '{1}'.", userName, parsedUserName), null, ClaimsTransformationFailureReason.UnsupportedSourceValue);
            }
            catch (FormatException formatException)
            {
                // A FormatException from parsing means the claim value is not a usable Windows
                // account name, and it is reported as InvalidSourceValue.
                throw new ClaimsTransformationException("Failed to transform claims identity as the user name '" + userName + "' could not be parsed as a valid Windows account.", formatException, ClaimsTransformationFailureReason.InvalidSourceValue);
            }
            catch (InvalidOperationException invalidOperationException)
            {
                // Rethrown as InvalidOperationException, not ClaimsTransformationException, so a
                // state problem stays distinct from bad input; unlike the other messages, this one
                // leaves out the user name.
                throw new InvalidOperationException("Failed to transform claims identity as the user name could not be resolved in the current state. See the inner exception for details.", invalidOperationException);
            }
            catch (ActiveDirectoryException activeDirectoryException)
            {
                // Unknown is the fallback for any failure reason not listed: InvalidInput maps to
                // InvalidSourceValue, and the two discovery failures map to ResolutionFailure.
                ClaimsTransformationFailureReason reason = ClaimsTransformationFailureReason.Unknown;
                switch (activeDirectoryException.FailureReason)
                {
                    case ActiveDirectoryFailureReason.InvalidInput:
                        reason = ClaimsTransformationFailureReason.InvalidSourceValue;
                        break;
                    case ActiveDirectoryFailureReason.DomainWithSpecifiedNameOrNeitherTargetDomainControllerNorGlobalCatalogDiscovered:
                    case ActiveDirectoryFailureReason.SiteWithSpecifiedIndexOrLocalMachineNotMemberOfDomainOrModerationEnabledAndSiteCouldNotBeDiscovered:
                        reason = ClaimsTransformationFailureReason.ResolutionFailure;
                        break;
                }

                throw new ClaimsTransformationException("Failed to transform claims identity as the Windows domain name for user name '" + userName + "' could not be resolved. See the inner exception for details.", activeDirectoryException, reason);
            }
        }

        private static ClaimsIdentity AugmentClaimsIdentityWithAccountNameAndDomainName(ClaimsIdentity claimsIdentity, string accountName, string domainName)
        {
            AssertionHelper.NotNull(claimsIdentity, "claimsIdentity");
            AssertionHelper.NotNull(accountName, "accountName");
            AssertionHelper.NotNull(domainName, "domainName");

            // The Windows domain claim is applied first, then the Name claim, each through
            // ReplaceClaims, and the new identity keeps the original authentication type.
            return new ClaimsIdentity(claimsIdentity.Claims.ReplaceClaims(new Claim("http://schemas.zalvono.com/identity/claims/windowsdomain", domainName)).ReplaceClaims(new Claim(WinClaimTypes.Name, accountName)), claimsIdentity.AuthenticationType);
        }
    }
}

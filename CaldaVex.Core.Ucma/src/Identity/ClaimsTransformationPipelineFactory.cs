using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Identity;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.ActiveDirectory;

namespace CaldaVex.Core.Ucma.Identity
{
    /// <summary>A factory that creates the appropriate pipeline of claims transformations to convert incoming claims into a claims identity usable by CaldaVex.</summary>
    public sealed class ClaimsTransformationPipelineFactory : IClaimsTransformationPipelineFactory
    {
        #region Methods
        public IEnumerable<IClaimsTransformation> CreateClaimsTransformationPipeline(IEnumerable<string> expectedClaimTypes, AuthenticationMode authenticationMode, IdentityInitializationSettings identityInitializationSettings)
        {
            AssertionHelper.NotNull(identityInitializationSettings, nameof(identityInitializationSettings));
            AssertionHelper.NotNull(expectedClaimTypes, nameof(expectedClaimTypes));

            // Claim types are compared case-insensitively, so the casing of the configured types
            // does not matter.
            bool hasUserNameClaim = expectedClaimTypes.Contains("http://schemas.zalvono.com/identity/claims/username", StringComparer.OrdinalIgnoreCase);
            bool hasPasswordClaim = expectedClaimTypes.Contains("http://schemas.zalvono.com/identity/claims/password", StringComparer.OrdinalIgnoreCase);
            bool hasUserIdClaim   = expectedClaimTypes.Contains("http://schemas.zalvono.com/identity/claims/userid", StringComparer.OrdinalIgnoreCase);

            // Credentials are checked locally only in Local mode and only when both a user name
            // and a password are expected; in other modes the password is passed through
            // unchecked.
            bool hasUserCredentialsClaims = hasPasswordClaim && hasUserNameClaim && authenticationMode == AuthenticationMode.Local;

            if (hasUserCredentialsClaims && identityInitializationSettings.AuthenticationManager == null)
            {
                throw new ArgumentException("Cannot create claims transformation pipeline for user name claim support when no authentication manager has been specified and untrusted connectivity is not enabled.");
            }

            // The user name path needs the topology provider to build the account, the SID
            // provider to resolve it, and the SIP retriever to look up the address, so every
            // dependency is checked up front.
            if (hasUserNameClaim && (identityInitializationSettings.SipAddressRetriever == null || identityInitializationSettings.ActiveDirectoryTopologyProvider == null || identityInitializationSettings.SidProvider == null))
            {
                throw new ArgumentException("Cannot create claims transformation pipeline for user name claim support when no SIP address provider, Active Directory topology provider or SID provider has been specified.");
            }

            if (hasUserIdClaim && identityInitializationSettings.SipAddressRetriever == null)
            {
                throw new ArgumentException("Cannot create claims transformation pipeline for user ID claim support when no SIP address provider has been specified.");
            }

            bool hasAgentIdClaim = expectedClaimTypes.Contains("http://schemas.zalvono.com/identity/claims/agentid", StringComparer.OrdinalIgnoreCase);

            // The expected order of claims transformation are:
            /*
             1. Convert an agent ID claim to a SIP address claim.
             2. Convert a user name claim into a Windows domain-qualified account name claim.
             3a. Authenticate an account name claim.
             3b. Authenticate a UPN claim.
             4a. Get an SID for the account name claim.
             4b. Get an SID for the UPN claim.
             5. Get a SIP address for the SID claim value.
             6. Get a SIP address for the user ID claim value.
            */
            List<IClaimsTransformation> claimsTransformations = new List<IClaimsTransformation>();

            // Steps are added in the order given above, because later steps read the claims that
            // earlier ones produce.
            if (hasAgentIdClaim)
            {
                claimsTransformations.Add(new AgentIdToSipAddressClaimsTransformation());
            }
            
            if (hasUserNameClaim)
            {
                claimsTransformations.Add(new UserNameToWindowsAccountClaimsTransformation(identityInitializationSettings.ActiveDirectoryTopologyProvider, new UserNameParser(identityInitializationSettings.DefaultDomainName)));
            }

            if (hasUserCredentialsClaims)
            {
                // Both authenticators are added; only one can act on a given identity, since the
                // first success removes the password claim.
                claimsTransformations.Add(new AccountNameAuthenticationClaimsTransformation(identityInitializationSettings.AuthenticationManager));
                claimsTransformations.Add(new UpnAuthenticationClaimsTransformation(identityInitializationSettings.AuthenticationManager));
            }

            if (hasUserNameClaim)
            {
                // The two SID steps run after authentication, and the SID-to-SIP-address step
                // depends on one of them having added a SID claim.
                claimsTransformations.Add(new AccountNameToSidClaimsTransformation(identityInitializationSettings.SidProvider));
                claimsTransformations.Add(new UpnToSidClaimsTransformation(identityInitializationSettings.SidProvider));
                claimsTransformations.Add(new SidToSipAddressClaimsTransformation(identityInitializationSettings.SipAddressRetriever));
            }

            if (hasUserIdClaim)
            {
                claimsTransformations.Add(new UserIdToSipAddressClaimsTransformation(identityInitializationSettings.SipAddressRetriever));
            }

            // If no expected claim type matches, the result is an empty pipeline rather than an
            // error.
            return claimsTransformations;
        }
        #endregion
    }
}

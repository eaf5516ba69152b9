namespace CaldaVex.Core.Ucma.Identity
{
    using System;
    using System.Security.Claims;
    using System.Threading.Tasks;
    using CaldaVex.Core.Collaboration.Model;
    using CaldaVex.Core.Common.Identity;
    using CaldaVex.Core.Common.Runtime;

    /// <summary> A claims transformation that transforms the agent ID claim to a SIP address claim.</summary>
    internal sealed class AgentIdToSipAddressClaimsTransformation : BaseClaimsTransformation
    {
        #region Public Class Methods
        /// <summary>Returns a <see cref="string" /> that represents the current <see cref="object" />.</summary>
        /// <returns>A <see cref="string" /> that represents the current <see cref="object" />.</returns>
        public override string ToString()
        {
            return "[Agent ID to SIP Address Claims Transformation]";
        }
        #endregion

        #region Protected Class Methods
        /// <summary>Determines whether the given claims identity is transformable by the current claims transformation.</summary>
        /// <param name="claimsIdentity">The claims identity to check.</param>
        /// <returns><c>true</c> if the current claims transformation can transform the given claims identity; otherwise, <c>false</c>.</returns>
        protected override bool IsTransformable(ClaimsIdentity claimsIdentity)
        {
            AssertionHelper.NotNull(claimsIdentity, nameof(claimsIdentity));

            // Only the presence of the agent ID claim is checked here, so an identity whose agent
            // ID value is empty still counts as transformable and is rejected later by the
            // transformation itself.
            return claimsIdentity.HasClaim("http://schemas.zalvono.com/identity/claims/agentid");
        }

        /// <summary>Transforms the given claims identity.</summary>
        /// <param name="claimsIdentity">The claims identity to transform.</param>
        /// <returns>A task that will complete with a claims identity based on the given claims identity changed to conform to this claims transformation.</returns>
        protected override Task<ClaimsIdentity> DoClaimsTransformationAsync(ClaimsIdentity claimsIdentity)
        {
            AssertionHelper.NotNull(claimsIdentity, nameof(claimsIdentity));

            string agentId = claimsIdentity.GetFirstClaimValue("http://schemas.zalvono.com/identity/claims/agentid");

            // An empty agent ID fails with InvalidClaimValue before any SIP address validation
            // runs, and no inner exception is attached.
            if (string.IsNullOrEmpty(agentId))
            {
                throw new ClaimsTransformationException("Could not transform the agent ID claim to a SIP address as the claim value is empty.", null, ClaimsTransformationFailureReason.InvalidClaimValue);
            }

            try
            {
                // The agent ID is used as the SIP address unchanged, so it must already pass
                // peer-to-peer chat ID validation; an ArgumentException from this check is
                // rewrapped below.
                ChatIdHelper.AssertValid(agentId, ChatType.Private);

                Claim sipAddressClaim = new Claim("http://schemas.zalvono.com/identity/claims/sipaddress", agentId);

                // A new identity is returned with the SIP address claim in place of any existing
                // one, and the authentication type is carried over, so whether the identity counts
                // as authenticated stays the same.
                return Task.FromResult(new ClaimsIdentity(claimsIdentity.Claims.ReplaceClaims(sipAddressClaim), claimsIdentity.AuthenticationType));
            }
            catch (ArgumentException e)
            {
                throw new ClaimsTransformationException($"Could not transform the agent ID claim with value '{agentId}' to a valid SIP address claim. See the inner exception for details.", e, ClaimsTransformationFailureReason.InvalidClaimValue);
            }
        }
        #endregion

        #region Constructors
        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using JetBrains.Annotations;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Identity
{
    /// <summary>
    /// Reads and replaces claims of claims identities.
    /// </summary>
    public static class ClaimsUtilities
    {
        /// <summary>
        /// The claim types whose values are secrets and are never written out.
        /// </summary>
        private static readonly string[] SecretClaimTypes = { "http://schemas.zalvono.com/identity/claims/password" };

        /// <summary>
        /// Gets the value of the first claim of the given type.
        /// </summary>
        /// <param name="claimsIdentity">The claims identity.</param>
        /// <param name="claimType">The claim type.</param>
        /// <returns>The value of the first claim of the type, or null when the identity has none.</returns>
        [CanBeNull]
        public static string GetFirstClaimValue([NotNull] this ClaimsIdentity claimsIdentity, [NotNull] string claimType)
        {
            AssertionHelper.NotNull(claimsIdentity, nameof(claimsIdentity));
            AssertionHelper.NotNull(claimType, nameof(claimType));

            return claimsIdentity.FindFirst(claimType)?.Value;
        }

        /// <summary>
        /// Determines whether the claims identity has a claim of the given type.
        /// </summary>
        /// <param name="claimsIdentity">The claims identity.</param>
        /// <param name="claimType">The claim type.</param>
        /// <returns><c>true</c> if the identity has a claim of the type, whatever its value; otherwise, <c>false</c>.</returns>
        public static bool HasClaim([NotNull] this ClaimsIdentity claimsIdentity, [NotNull] string claimType)
        {
            AssertionHelper.NotNull(claimsIdentity, nameof(claimsIdentity));
            AssertionHelper.NotNull(claimType, nameof(claimType));

            return claimsIdentity.FindFirst(claimType) != null;
        }

        /// <summary>
        /// Replaces all claims of the given claim's type with the given claim, keeping all claims of other types.
        /// </summary>
        /// <param name="claims">The claims.</param>
        /// <param name="claim">The claim that replaces those of its type.</param>
        /// <returns>The claims of the other types followed by the given claim.</returns>
        [NotNull]
        public static IEnumerable<Claim> ReplaceClaims([NotNull] this IEnumerable<Claim> claims, [NotNull] Claim claim)
        {
            AssertionHelper.NotNull(claims, nameof(claims));
            AssertionHelper.NotNull(claim, nameof(claim));

            return claims.ExcludeClaimsOfType(claim.Type).Concat(new[] { claim }).ToList();
        }

        /// <summary>
        /// Leaves out all claims of the given type.
        /// </summary>
        /// <param name="claims">The claims.</param>
        /// <param name="claimType">The claim type to leave out; compared case-insensitively, as claim types are.</param>
        /// <returns>The claims of the other types.</returns>
        [NotNull]
        public static IEnumerable<Claim> ExcludeClaimsOfType([NotNull] this IEnumerable<Claim> claims, [NotNull] string claimType)
        {
            AssertionHelper.NotNull(claims, nameof(claims));
            AssertionHelper.NotNull(claimType, nameof(claimType));

            return claims.Where(claim => !string.Equals(claim.Type, claimType, StringComparison.OrdinalIgnoreCase)).ToList();
        }

        /// <summary>
        /// Describes a claims identity for logs: its authentication type and its claims, with secret values masked.
        /// </summary>
        /// <param name="claimsIdentity">The claims identity; may be null.</param>
        /// <returns>The description.</returns>
        [NotNull]
        public static string ToFriendlyString([CanBeNull] this ClaimsIdentity claimsIdentity)
        {
            if (claimsIdentity == null)
            {
                return "<none>";
            }

            IEnumerable<string> claims = claimsIdentity.Claims.Select(claim => string.Format("{0}='{1}'", claim.Type, SecretClaimTypes.Contains(claim.Type, StringComparer.OrdinalIgnoreCase) ? "***" : claim.Value));

            return string.Format("[Claims Identity: Authentication Type='{0}', Claims=({1})]", claimsIdentity.AuthenticationType, string.Join(", ", claims));
        }
    }
}

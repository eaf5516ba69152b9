using System.Security.Claims;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Identity
{
    /// <summary>
    /// A claims transformation that applies only to the claims identities it declares transformable and hands all
    /// other identities back unchanged.
    /// </summary>
    public abstract class BaseClaimsTransformation : IClaimsTransformation
    {
        /// <inheritdoc />
        public Task<ClaimsIdentity> TransformClaimsAsync(ClaimsIdentity claimsIdentity)
        {
            AssertionHelper.NotNull(claimsIdentity, nameof(claimsIdentity));

            if (!IsTransformable(claimsIdentity))
            {
                Logger.Verbose("Skipping claims transformation '{0}' for claims identity '{1}' as the identity is not transformable by it.", this, claimsIdentity.ToFriendlyString());

                return Task.FromResult(claimsIdentity);
            }

            Logger.Verbose("Performing claims transformation '{0}' for claims identity '{1}'.", this, claimsIdentity.ToFriendlyString());

            return DoClaimsTransformationAsync(claimsIdentity);
        }

        /// <summary>
        /// Determines whether the given claims identity is transformable by this claims transformation.
        /// </summary>
        /// <param name="claimsIdentity">The claims identity to check.</param>
        /// <returns><c>true</c> if this claims transformation applies to the identity; otherwise, <c>false</c>.</returns>
        protected abstract bool IsTransformable(ClaimsIdentity claimsIdentity);

        /// <summary>
        /// Transforms the given claims identity, which is transformable by this claims transformation.
        /// </summary>
        /// <param name="claimsIdentity">The claims identity to transform.</param>
        /// <returns>A task that completes with the transformed claims identity.</returns>
        protected abstract Task<ClaimsIdentity> DoClaimsTransformationAsync(ClaimsIdentity claimsIdentity);
    }
}

using System.Security.Claims;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Identity;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors
{
    /// <summary>
    /// Provides an <see cref="IIdentityConnector"/> utilizing <see cref="Common.Identity.IClaimsTransformation"/> to resolve
    /// a supplied <see cref="ClaimsIdentity"/> in a manner that is valid according to an
    /// <see cref="IClaimsIdentityValidationPolicy"/>.
    /// </summary>
    public sealed class ClaimsTransformationIdentityConnector : IIdentityConnector
    {
        private readonly IClaimsIdentityValidationPolicy claimsIdentityValidationPolicy;
        private readonly IClaimsTransformation claimsTransformation;

        /// <summary>
        /// Instantiates a new <see cref="ClaimsTransformationIdentityConnector"/>.
        /// </summary>
        /// <param name="claimsIdentityValidationPolicy">
        /// The policy with which to validate resolved claims identities.
        /// </param>
        /// <param name="claimsTransformation">
        /// The claims transformation to utilize to resolve claims identities.
        /// </param>
        public ClaimsTransformationIdentityConnector(IClaimsIdentityValidationPolicy claimsIdentityValidationPolicy,
            IClaimsTransformation claimsTransformation)
        {
            AssertionHelper.NotNull(claimsIdentityValidationPolicy, nameof(claimsIdentityValidationPolicy));
            AssertionHelper.NotNull(claimsTransformation, nameof(claimsTransformation));

            this.claimsIdentityValidationPolicy = claimsIdentityValidationPolicy;
            this.claimsTransformation = claimsTransformation;
        }

        /// <summary>
        /// Asynchronously resolves the supplied claims identity in a manner that is valid according to a constructor-supplied
        /// <see cref="IClaimsIdentityValidationPolicy"/>.
        /// </summary>
        /// <param name="claimsIdentity">
        /// The claims identity to transform.
        /// </param>
        /// <returns>
        /// A <see cref="Task{TResult}"/> representing the asynchronous operation, where <c>TResult</c> is the resolved claims
        /// identity.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="claimsIdentity"/> is null.
        /// </exception>
        /// <exception cref="System.InvalidOperationException">
        /// A resolved claims identity is invalid according to the underlying validation policy.
        /// </exception>
        public async Task<ClaimsIdentity> ResolveClaimsIdentityAsync(ClaimsIdentity claimsIdentity)
        {
            AssertionHelper.NotNull(claimsIdentity, nameof(claimsIdentity));

            // An identity that already passes the policy is returned as the same instance, and the
            // transformation is skipped.
            if (claimsIdentityValidationPolicy.IsIdentityValid(claimsIdentity))
            {
                Logger.Verbose("Abandoning resolution of claims identity '{0}' as it is already valid according to policy '{1}'.", claimsIdentity.ToFriendlyString(), claimsIdentityValidationPolicy);

                return claimsIdentity;
            }

            Logger.Verbose("Performing resolution of claims identity '{0}' via transformation '{1}' as it is not valid according to policy '{2}'.", claimsIdentity.ToFriendlyString(), claimsTransformation, claimsIdentityValidationPolicy);

            // The transformation runs only for identities that fail the policy. Its result is then
            // checked again.
            var transformedClaimsIdentity = await claimsTransformation.TransformClaimsAsync(claimsIdentity);

            Logger.Verbose("Handling completion of claims identity transformation to '{0}' by validating against validation policy '{1}'.", transformedClaimsIdentity.ToFriendlyString(), claimsIdentityValidationPolicy);

            // This throws if the transformed identity still fails the policy. Callers therefore
            // never get back an identity that failed validation.
            claimsIdentityValidationPolicy.AssertIdentityValid(transformedClaimsIdentity);

            return transformedClaimsIdentity;
        }

        /// <summary>
        /// Provides a string representation of the identity connector.
        /// </summary>
        /// <returns>
        /// An <see cref="string"/> representing the underlying identity connector.
        /// </returns>
        public override string ToString()
        {
            return $"[Claims Transformation Identity Connector: Claims Transformation='{claimsTransformation}', Claims Identity Validation Policy='{claimsIdentityValidationPolicy}']";
        }
    }
}

using System.Security.Claims;
using System.Threading.Tasks;

namespace CaldaVex.Core.Common.Identity
{
    /// <summary>
    /// Turns a claims identity into another, e.g. by resolving or authenticating some of its claims.
    /// </summary>
    public interface IClaimsTransformation
    {
        /// <summary>
        /// Transforms the given claims identity.
        /// </summary>
        /// <param name="claimsIdentity">The claims identity to transform.</param>
        /// <returns>A task that completes with the transformed claims identity; the given one if the transformation does not apply to it.</returns>
        /// <exception cref="ClaimsTransformationException">Thrown when the transformation applies but fails.</exception>
        Task<ClaimsIdentity> TransformClaimsAsync(ClaimsIdentity claimsIdentity);
    }
}

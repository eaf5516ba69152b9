using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Identity
{
    /// <summary>
    /// Applies claims transformations one after the other, each to the result of the one before.
    /// </summary>
    public sealed class CompositeClaimsTransformation : IClaimsTransformation
    {
        private readonly IReadOnlyList<IClaimsTransformation> claimsTransformations;

        /// <summary>
        /// Initializes a new instance of the <see cref="CompositeClaimsTransformation"/> class.
        /// </summary>
        /// <param name="claimsTransformations">The transformations, in the order they are applied.</param>
        public CompositeClaimsTransformation(IEnumerable<IClaimsTransformation> claimsTransformations)
        {
            AssertionHelper.NotNull(claimsTransformations, nameof(claimsTransformations));

            this.claimsTransformations = claimsTransformations.ToList();
        }

        /// <inheritdoc />
        public async Task<ClaimsIdentity> TransformClaimsAsync(ClaimsIdentity claimsIdentity)
        {
            AssertionHelper.NotNull(claimsIdentity, nameof(claimsIdentity));

            ClaimsIdentity currentClaimsIdentity = claimsIdentity;

            foreach (IClaimsTransformation claimsTransformation in this.claimsTransformations)
            {
                currentClaimsIdentity = await claimsTransformation.TransformClaimsAsync(currentClaimsIdentity).ConfigureAwait(false);

                Logger.Verbose("Handling completion of claims transformation '{0}' with resulting claims identity '{1}'.", claimsTransformation, currentClaimsIdentity.ToFriendlyString());
            }

            return currentClaimsIdentity;
        }

        public override string ToString()
        {
            return string.Format("[Composite Claims Transformation: Transformations='{0}']", string.Join(", ", this.claimsTransformations));
        }
    }
}

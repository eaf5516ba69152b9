using System.Collections.Generic;
using CaldaVex.Core.Common.Identity;

namespace CaldaVex.Core.Ucma.Identity
{
	/// <summary>
	/// Interface implemented by an object that composes a pipeline of <see cref="IClaimsTransformation"/> objects.
	/// </summary>
	public interface IClaimsTransformationPipelineFactory
	{
		/// <summary>
		/// Gets an ordered collection of transformation to the claims identity.
		/// </summary>
		/// <param name="expectedClaimTypes">The expected claim types.</param>
		/// <param name="authenticationMode">The authentication mode.</param>
		/// <param name="identityInitializationSettings">The identity initialization settings.</param>
		IEnumerable<IClaimsTransformation> CreateClaimsTransformationPipeline(IEnumerable<string> expectedClaimTypes, AuthenticationMode authenticationMode, IdentityInitializationSettings identityInitializationSettings);
	}
}

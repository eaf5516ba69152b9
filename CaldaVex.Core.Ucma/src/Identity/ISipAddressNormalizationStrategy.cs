using System;

namespace CaldaVex.Core.Ucma.Identity
{
	/// <summary>
	/// Interface implemented by a strategy that normalizes a SIP address.
	/// </summary>
	internal interface ISipAddressNormalizationStrategy
	{
		/// <summary>
		/// Normalizes the spefified SIP address.
		/// </summary>
		/// <param name="sipAddress">The SIP address to normalize.</param>
		/// <returns>The normalized SIP address.</returns>
		Uri NormalizeSipAddress(string sipAddress);

		/// <summary>
		/// Normalizes the spefified SIP address.
		/// </summary>
		/// <param name="sipAddress">The SIP address to normalize.</param>
		/// <returns>The normalized SIP address.</returns>
		Uri NormalizeSipAddress(Uri sipAddress); 
	}
}

using System;

namespace CaldaVex.Core.Ucma
{
    /// <summary>
    /// Specifies a set of credentials to use when signing into a UCMA endpoint that is trusted by
    /// the operating system.
    /// </summary>
    public sealed class TrustedEndpointCredentialsSettings : BaseEndpointCredentialsSettings
    {
        /// <summary>
        /// Creates an instance of a <see cref="TrustedEndpointCredentialsSettings"/>.
        /// </summary>
        /// <param name="sipAddress">The SIP URI to sign in with.</param>
        public TrustedEndpointCredentialsSettings(Uri sipAddress)
            : base(sipAddress)
        {
            // Base constructor should be called by this point.
        }

        /// <summary>
        /// Override of <see cref="object.ToString"/>.
        /// </summary>
        public override string ToString()
        {
            // Only the SIP address is shown, because trusted endpoints carry no other credential
            // in this type.
            return string.Format("[TrustedEndpointCredentialsSettings: SIPAddress='{0}']", SipAddress);
        }
    }
}

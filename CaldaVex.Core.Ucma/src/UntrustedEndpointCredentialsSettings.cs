using System;
using System.Net;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma
{
    /// <summary>
    /// Specifies a set of credentials to use when signing into a UCMA endpoint that is not
    /// trusted by the operating system.
    /// </summary>
    public sealed class UntrustedEndpointCredentialsSettings : BaseEndpointCredentialsSettings
    {
        /// <summary>
        /// Creates an instance of a <see cref="UntrustedEndpointCredentialsSettings"/>.
        /// </summary>
        /// <param name="sipAddress">The SIP URI to sign in with.</param>
        /// <param name="networkCredential">The network credentials to use to sign in.</param>
        public UntrustedEndpointCredentialsSettings(Uri sipAddress, NetworkCredential networkCredential)
            : base(sipAddress)
        {
            // The network credential is required, unlike for a trusted endpoint, because it is
            // what signs this endpoint in.
            AssertionHelper.NotNull(networkCredential, nameof(networkCredential));

            NetworkCredential = networkCredential;
        }

        /// <summary>
        /// Gets the network credentials to use to sign in.
        /// </summary>
        public NetworkCredential NetworkCredential { get; }

        /// <summary>
        /// Override of <see cref="object.ToString"/>.
        /// </summary>
        public override string ToString()
        {
            // Only the user name and domain are written out. The password in the credential never
            // appears in this text.
            return string.Format(
                "[UntrustedEndpointCredentialsSettings: SIPAddress='{0}', UserName='{1}', Domain='{2}']",
                SipAddress,
                NetworkCredential.UserName,
                NetworkCredential.Domain);
        }
    }
}

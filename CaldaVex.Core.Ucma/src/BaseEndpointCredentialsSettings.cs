using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma
{
    /// <summary>
    /// A container used to hold all settings required to authenticate a Lync endpoint with a CaldaVex Lync server.
    /// </summary>
    public abstract class BaseEndpointCredentialsSettings : IEndpointCredentialsSettings
    {
        /// <summary>
        /// The SIP address is required and stored as given. It is not checked for the "sip:" scheme
        /// here.
        /// </summary>
        protected BaseEndpointCredentialsSettings(Uri sipAddress)
        {
            AssertionHelper.NotNull(sipAddress, "sipAddress");

            this.SipAddress = sipAddress;
        }

        public Uri SipAddress { get; private set; }
    }
}

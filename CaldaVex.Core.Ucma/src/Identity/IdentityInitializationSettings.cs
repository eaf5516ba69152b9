/*
 * Carries the dependencies that ClaimsTransformationPipelineFactory hands to each claims
 * transformation. The constructor accepts null for any of them. The factory throws
 * ArgumentException only when an expected claim type needs one that is missing.
 */
using CaldaVex.Core.Common.ActiveDirectory;
using CaldaVex.Core.Common.Identity;
using CaldaVex.Core.Ucma.ActiveDirectory;

namespace CaldaVex.Core.Ucma.Identity
{
    /// <summary>Settings used to create a claims transformation pipeline.</summary>
    public sealed class IdentityInitializationSettings
    {
        #region Constructors
        public IdentityInitializationSettings(IAuthenticationManager authenticationManager, IActiveDirectorySipAddressRetriever sipAddressRetriever, IActiveDirectoryTopologyProvider activeDirectoryTopologyProvider, ISidProvider sidProvider)
        {
            AuthenticationManager        = authenticationManager;
            SipAddressRetriever          = sipAddressRetriever;
            ActiveDirectoryTopologyProvider = activeDirectoryTopologyProvider;
            SidProvider                  = sidProvider;
        }
        #endregion

        #region Properties
        public IAuthenticationManager AuthenticationManager { get; }

        public IActiveDirectorySipAddressRetriever SipAddressRetriever { get; }

        public IActiveDirectoryTopologyProvider ActiveDirectoryTopologyProvider { get; }

        public ISidProvider SidProvider { get; }

        /// <summary>
        /// This is the only settable property. The factory passes it to UserNameParser when the
        /// user name claim is expected.
        /// </summary>
        public string DefaultDomainName { get; set; }
        #endregion
    }
}

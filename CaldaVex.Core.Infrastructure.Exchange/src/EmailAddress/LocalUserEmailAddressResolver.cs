using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Infrastructure.Exchange.EmailAddress
{
    /// <summary>
    /// Receives the outcome of resolving the local user's email address through the publisher
    /// interface and exposes it as the resolved dependency.
    /// </summary>
    public sealed class LocalUserEmailAddressResolver : AbstractDependencyResolver<IEmailAddressResolutionResult>, IUserEmailAddressPublisher
    {
        /// <summary>
        /// Sets the result of resolving the local user's email address.
        /// </summary>
        public IEmailAddressResolutionResult EmailAddress
        {
            // Each assignment replaces the current dependency value.
            set { this.Dependency = value; }
        }
    }
}

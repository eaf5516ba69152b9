using System.Security.Principal;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Identity
{
    /// <summary>
    /// The security identifier of a Windows account, as an object and in its string form (S-1-...).
    /// </summary>
    public sealed class WindowsAccountSecurityIdentifier
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WindowsAccountSecurityIdentifier"/> class.
        /// </summary>
        /// <param name="securityIdentifier">The security identifier.</param>
        public WindowsAccountSecurityIdentifier(SecurityIdentifier securityIdentifier)
        {
            AssertionHelper.NotNull(securityIdentifier, nameof(securityIdentifier));

            SecurityIdentifier = securityIdentifier;
        }

        /// <summary>
        /// Gets the security identifier.
        /// </summary>
        public SecurityIdentifier SecurityIdentifier { get; }

        /// <summary>
        /// Gets the string form of the security identifier (S-1-...).
        /// </summary>
        public string Value => SecurityIdentifier.Value;

        public override string ToString()
        {
            return Value;
        }
    }
}

using System.Security.Claims;
using System.Threading.Tasks;
using JetBrains.Annotations;

namespace CaldaVex.Core.Collaboration.Connectors
{
    /// <summary>
    ///     Defines an interface for a read-only identity connector.
    /// </summary>
    public interface IIdentityConnector
    {
        #region User Management Methods

        /// <summary>
        ///     Resolves the specified claims identity asynchronously.
        /// </summary>
        /// <param name="claimsIdentity">Initially populated claims identity to resolve.</param>
        /// <returns>
        ///     A task which represents Repository's asynchronous operation.
        /// </returns>
        [NotNull]
        Task<ClaimsIdentity> ResolveClaimsIdentityAsync([NotNull] ClaimsIdentity claimsIdentity);
        #endregion
    }
}

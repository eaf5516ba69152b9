namespace CaldaVex.Core.Ucma.Identity
{
    using System;
    using System.Security.Claims;
    using System.Threading.Tasks;
    using CaldaVex.Core.Common.ActiveDirectory;
    using CaldaVex.Core.Common.Identity;
    using CaldaVex.Core.Common.Runtime;

    /// <summary> An authentication claims transformation that validates claims identities against Active Directory.</summary>
    internal abstract class BaseAuthenticatingClaimsTransformation : BaseClaimsTransformation
    {
        #region Class Methods
        #region Protected Class Methods
        /// <summary>Performs the logic to authenticate the given claims identity.</summary>
        /// <param name="claimsIdentity">The claims identity to authenticate.</param>
        /// <returns>A task that will complete once the given claims identity has been authenticated.</returns>
        protected abstract Task DoAuthenticateAsync(ClaimsIdentity claimsIdentity);

        /// <summary>Determines whether the given claims identity is transformable by the current claims transformation.</summary>
        /// <param name="claimsIdentity">The claims identity to check.</param>
        /// <returns><c>true</c> if the current claims transformation can transform the given claims identity; otherwise, <c>false</c>.</returns>
        protected override bool IsTransformable(ClaimsIdentity claimsIdentity)
        {
            // Only identities that are not yet authenticated and still carry a password claim
            // qualify, so after one authenticating step succeeds the others in the pipeline skip
            // the identity.
            return !claimsIdentity.IsAuthenticated && claimsIdentity.HasClaim("http://schemas.zalvono.com/identity/claims/password");
        }

        /// <summary>Transforms the given claims identity.</summary>
        /// <param name="claimsIdentity">The claims identity to transform.</param>
        /// <returns>A task that will complete with a claims identity based on the given claims identity changed to conform to this claims transformation.</returns>
        protected override async Task<ClaimsIdentity> DoClaimsTransformationAsync(ClaimsIdentity claimsIdentity)
        {
            AssertionHelper.NotNull(claimsIdentity, nameof(claimsIdentity));

            // Note: We don't want to persist the password over a channel.
            // In theory, you shouldn't be sending passwords over an untrusted channel anyway, but looking to the future (e.g. federated scenarios) we can't assume that this will always be the case.

            try
            {
                // Any failure is raised here before the new identity is built, so the password
                // claim is stripped only after successful authentication.
                await DoAuthenticateAsync(claimsIdentity);

                // The password claim is dropped and the authentication type is set to a non-empty
                // value, which makes the returned identity report IsAuthenticated as true.
                return new ClaimsIdentity(claimsIdentity.Claims.ExcludeClaimsOfType("http://schemas.zalvono.com/identity/claims/password"), CaldaVexAuthenticationType);
            }
            catch (InvalidOperationException e)
            {
                // InvalidOperationException is rewrapped as the same type, not as a claims
                // transformation failure, so callers see a state problem rather than a credential
                // problem.
                throw new InvalidOperationException("Cannot authenticate the given claims identity in the current state. See the inner exception for details.", e);
            }
            catch (ActiveDirectoryException e)
            {
                ClaimsTransformationFailureReason failureReason;

                // Only invalid credentials and the two infrastructure failures are mapped
                // explicitly; every other directory failure becomes Unknown.
                switch (e.FailureReason)
                {
                    case ActiveDirectoryFailureReason.InvalidAccountCredentials:
                        failureReason = ClaimsTransformationFailureReason.InvalidCredentials;
                        break;

                    case ActiveDirectoryFailureReason.ServerCommunicationError:
                    case ActiveDirectoryFailureReason.InternalError:
                        failureReason = ClaimsTransformationFailureReason.InternalError;
                        break;

                    default:
                        failureReason = ClaimsTransformationFailureReason.Unknown;
                        break;
                }

                throw new ClaimsTransformationException("Cannot authenticate the given claims identity as the operation to validate the credentials failed. See the inner exception for details.", e, failureReason);
            }
            catch (TimeoutException e)
            {
                throw new ClaimsTransformationException("Cannot authenticate the given claims identity as the operation to validate the credentials timed out. See the inner exception for details.", e, ClaimsTransformationFailureReason.TimedOut);
            }
            catch (OperationCanceledException e)
            {
                // A canceled validation is reported with the Unknown reason, since no dedicated
                // cancellation reason is used.
                throw new ClaimsTransformationException("Cannot authenticate the given claims identity as the operation to validate the credentials was canceled. See the inner exception for details.", e, ClaimsTransformationFailureReason.Unknown);
            }
        }
        #endregion
        #endregion

        #region Constructors
        protected BaseAuthenticatingClaimsTransformation(IAuthenticationManager authenticationManager)
        {
            AssertionHelper.NotNull(authenticationManager, nameof(authenticationManager));

            AuthenticationManager = authenticationManager;
        }
        #endregion

        #region Constants
        private const string CaldaVexAuthenticationType = "CaldaVex";
        #endregion

        #region Properties
        protected IAuthenticationManager AuthenticationManager { get; }
        #endregion
    }
}

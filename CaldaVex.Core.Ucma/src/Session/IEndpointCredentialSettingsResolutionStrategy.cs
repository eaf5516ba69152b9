/*
 * Maps a claims identity to the credentials settings for an endpoint.
 */
using System.Security.Claims;

namespace CaldaVex.Core.Ucma.Session
{
    internal interface IEndpointCredentialSettingsResolutionStrategy
    {
        IEndpointCredentialsSettings ResolveEndpointCredentialsSettings(ClaimsIdentity claimsIdentity);
    }
}

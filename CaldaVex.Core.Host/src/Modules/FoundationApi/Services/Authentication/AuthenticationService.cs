namespace CaldaVex.Core.Host.Modules.FoundationApi.Services.Authentication
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Security.Claims;
    using System.ServiceModel;

    using CaldaVex.Core.Host.Data.Configuration.FoundationApi;
    using AgentClaimTypes = CaldaVex.Core.Collaboration.Connectors.ClaimTypes;

    /// <summary>
    ///     Issues tokens with the user's name and the agent-id claim, checked as
    ///     <c>foundationapi.service.authenticationmode</c> says: the super user may act as any agent and provision, a
    ///     provisioned user only as the agents that list it among their users.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public sealed class AuthenticationService : AbstractFoundationService, IAuthenticationService
    {
        internal AuthenticationService(FoundationApiModule module) : base(module)
        {
        }

        public Stream CreateToken(string userName, string agentId)
        {
            return Respond(() =>
            {
                var name = Module.Configuration.AuthenticationMethod == FoundationApiAuthenticationMethod.Manual ? userName : ServiceSecurityContext.Current?.PrimaryIdentity?.Name;
                if (string.IsNullOrEmpty(name))
                {
                    throw new UnauthorizedAccessException("The request names no user.");
                }

                var provisioning = Module.Provisioning;
                var claims = new List<Claim> { new Claim(ClaimTypes.Name, name) };
                if (!string.IsNullOrEmpty(agentId))
                {
                    var agent = provisioning.GetAgent(agentId);
                    if (!provisioning.IsSuperUser(name) && !(agent.Users ?? Enumerable.Empty<string>()).Contains(provisioning.GetUserByUserName(name).Id))
                    {
                        throw new UnauthorizedAccessException("The user '" + name + "' may not act as agent '" + agentId + "'.");
                    }

                    claims.Add(new Claim(AgentClaimTypes.AgentId, agentId));
                }
                else if (!provisioning.IsSuperUser(name))
                {
                    provisioning.GetUserByUserName(name);
                }

                return new Dictionary<string, string> { { "token", Module.TokenProvider.CreateToken(claims) } };
            });
        }

        public override string ToString()
        {
            return "[Foundation API Authentication Service]";
        }
    }
}

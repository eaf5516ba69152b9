namespace CaldaVex.Core.Host.Modules.FoundationApi.Services.Provisioning
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Security.Claims;
    using System.ServiceModel;

    using CaldaVex.Core.FrontEnd.FoundationApi.Model;
    using CaldaVex.Core.FrontEnd.FoundationApi.Provisioning;

    /// <summary>
    ///     Provisions agents, users and throttles through the provisioning manager, which keeps them in the XML files,
    ///     and applies each change to the running agents through the agent manager: an added agent starts, a removed
    ///     one stops, a throttle is set on or cleared from the agents it names. Only the super user's token is taken.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public sealed class ProvisioningFoundationService : AbstractFoundationService, IProvisioningFoundationService
    {
        private const string Agents = "agents";

        private const string Users = "users";

        private const string Throttles = "throttles";

        internal ProvisioningFoundationService(FoundationApiModule module) : base(module)
        {
        }

        public Stream GetAll(string kind)
        {
            return Respond(() => Dispatch<object>(kind, () => Provisioning.GetAllAgents().ToList(), () => Provisioning.GetAllUsers().ToList(), () => Provisioning.GetAllThrottles().ToList()));
        }

        public Stream Get(string kind, string id)
        {
            return Respond(() => Dispatch<object>(kind, () => Provisioning.GetAgent(id), () => Provisioning.GetUserById(id), () => Provisioning.GetThrottle(id)));
        }

        public Stream Add(string kind, Stream configuration)
        {
            return Respond(() => Dispatch<object>(kind, () =>
            {
                var agent = Read<AgentConfiguration>(configuration);
                Provisioning.AddAgent(agent);
                Module.StartAgent(agent);
                return agent;
            }, () =>
            {
                var user = Read<UserConfiguration>(configuration);
                Provisioning.AddUser(user);
                return user;
            }, () =>
            {
                var throttle = Read<ThrottleConfiguration>(configuration);
                Provisioning.AddThrottle(throttle);
                ApplyThrottle(null, throttle);
                return throttle;
            }));
        }

        public Stream Update(string kind, Stream configuration)
        {
            return Respond(() => Dispatch<object>(kind, () =>
            {
                var agent = Read<AgentConfiguration>(configuration);
                Provisioning.UpdateAgent(agent);
                Module.Agents.UpdateAgentConfiguration(agent.Id, agent);
                return agent;
            }, () =>
            {
                var user = Read<UserConfiguration>(configuration);
                Provisioning.UpdateUser(user);
                return user;
            }, () =>
            {
                var throttle = Read<ThrottleConfiguration>(configuration);
                var previous = Provisioning.ThrottleExists(throttle.Id) ? Provisioning.GetThrottle(throttle.Id) : null;
                Provisioning.UpdateThrottle(throttle);
                ApplyThrottle(previous, throttle);
                return throttle;
            }));
        }

        public Stream Remove(string kind, string id)
        {
            return Respond(() => Dispatch<object>(kind, () =>
            {
                Provisioning.RemoveAgent(id);
                Module.Agents.RemoveAgent(id);
                return null;
            }, () =>
            {
                Provisioning.RemoveUser(id);
                return null;
            }, () =>
            {
                var previous = Provisioning.GetThrottle(id);
                Provisioning.RemoveThrottle(id);
                ApplyThrottle(previous, null);
                return null;
            }));
        }

        public override string ToString()
        {
            return "[Foundation API Provisioning Service]";
        }

        private IProvisioningManager Provisioning => Module.Provisioning;

        /// <summary>
        ///     Runs the call for the kind the path names, once the caller proved to be the super user.
        /// </summary>
        private T Dispatch<T>(string kind, Func<T> agents, Func<T> users, Func<T> throttles)
        {
            var identity = Authenticate();
            var name = identity.FindFirst(ClaimTypes.Name)?.Value;
            if (!Provisioning.IsSuperUser(name))
            {
                throw new UnauthorizedAccessException("Only the super user may provision; '" + name + "' is not the super user.");
            }

            switch (kind)
            {
                case Agents:
                    return agents();
                case Users:
                    return users();
                case Throttles:
                    return throttles();
                default:
                    throw new NotFoundException("There are no provisioned '" + kind + "'.");
            }
        }

        /// <summary>
        ///     Clears a throttle from the running agents it no longer names and sets it on those it names.
        /// </summary>
        private void ApplyThrottle(ThrottleConfiguration previous, ThrottleConfiguration current)
        {
            var running = Module.Agents.GetAllAgents().Select(a => a.AgentId).ToList();
            foreach (var agentId in (previous?.Agents ?? Enumerable.Empty<string>()).Except(current?.Agents ?? Enumerable.Empty<string>()).Intersect(running))
            {
                Module.Agents.ClearThrottle(agentId, previous.ThrottleType);
            }

            foreach (var agentId in (current?.Agents ?? Enumerable.Empty<string>()).Intersect(running))
            {
                Module.Agents.SetThrottle(agentId, current);
            }
        }
    }
}

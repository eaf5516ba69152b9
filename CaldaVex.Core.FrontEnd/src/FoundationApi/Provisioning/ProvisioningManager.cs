using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;


using CaldaVex.Core.FrontEnd.FoundationApi.Model;

namespace CaldaVex.Core.FrontEnd.FoundationApi.Provisioning
{
    /// <summary>
    /// Holds users, agents and throttles in memory and writes every change through to the matching
    /// repository, so the two stay in step. Initialise must run before any other member, as the
    /// lookups are null until then.
    /// </summary>
    public sealed class ProvisioningManager : IProvisioningManager
    {
        private readonly IConfigurationRepository<AgentConfiguration> agentConfigurationRepository;
        private readonly IConfigurationRepository<UserConfiguration> userConfigurationRepository;
        private readonly IConfigurationRepository<ThrottleConfiguration> throttleConfigurationRepository;

        // All known agents configurations.
        private ConcurrentDictionary<string, AgentConfiguration> agentConfigurations;

        // The known users, ordered by both ID and by username (which are both unique).
        private ConcurrentDictionary<string, UserConfiguration> userConfigurationsById;
        /// <summary>
        /// Keyed case-insensitively, so user names differing only by case count as duplicates,
        /// while IDs compare by exact ordinal match.
        /// </summary>
        private ConcurrentDictionary<string, UserConfiguration> userConfigurationsByUsername;
        
        // All known throttle configurations.
        private IDictionary<string, ThrottleConfiguration> throttleConfigurations;

        // The single-user that has full access to this gateway.
        private volatile string superUserUserName;

        public ProvisioningManager(IConfigurationRepository<AgentConfiguration> agentConfigurationRepository,
                                   IConfigurationRepository<UserConfiguration> userConfigurationRepository,
                                   IConfigurationRepository<ThrottleConfiguration> throttleConfigurationRepository)
        {
            this.userConfigurationRepository = userConfigurationRepository;
            this.agentConfigurationRepository = agentConfigurationRepository;
            this.throttleConfigurationRepository = throttleConfigurationRepository;
        }

        // Method intended to be called initially during gateway initialisation, to populate all the collaboration agent and user connection
        // customisation objects from the respective configuration repositories.
        public void Initialise()
        {
            // Initialise the user collections.
            userConfigurationsById = new ConcurrentDictionary<string, UserConfiguration>();
            // Only the user-name lookup ignores case; IsSuperUser matches the same way.
            userConfigurationsByUsername = new ConcurrentDictionary<string, UserConfiguration>(StringComparer.OrdinalIgnoreCase);

            // Initialise the agent configurations.
            agentConfigurations = new ConcurrentDictionary<string, AgentConfiguration>();

            // Initialise the throttle configurations.
            throttleConfigurations = new ConcurrentDictionary<string, ThrottleConfiguration>();

            // On duplicate IDs or user names in the repository the first entry wins, so the two
            // lookups can then hold different objects for one user.
            foreach (UserConfiguration userConfiguration in userConfigurationRepository.GetAllConfigurations())
            {
                // Add the user configuration, by both ID and username.
                if (!userConfigurationsById.ContainsKey(userConfiguration.Id))
                {
                    userConfigurationsById[userConfiguration.Id] = userConfiguration;
                }

                if (!userConfigurationsByUsername.ContainsKey(userConfiguration.UserName))
                {
                    userConfigurationsByUsername[userConfiguration.UserName] = userConfiguration;
                }
            }

            // Populate the agent configuration dictionary
            foreach (AgentConfiguration agentConfig in agentConfigurationRepository.GetAllConfigurations().Where(agentConfig => !agentConfigurations.ContainsKey(agentConfig.Id)))
            {
                agentConfigurations[agentConfig.Id] = agentConfig;
            }
            
            // Populate the throttle configuration dictionary
            foreach (ThrottleConfiguration throttleConfiguration in throttleConfigurationRepository.GetAllConfigurations().Where(throttleConfiguration => !throttleConfigurations.ContainsKey(throttleConfiguration.Id)))
            {
                // Add would throw on a duplicate ID, but the Where filter above skips any ID
                // already present, so the first stored entry wins.
                throttleConfigurations.Add(throttleConfiguration.Id, throttleConfiguration);                
            }
        }

        public void SetSuperUser(string userName)
        {
            superUserUserName = userName;
        }

        /// User configurations
        public void AddUser(UserConfiguration userConfiguration)
        {
            // Check for a duplicate.
            if (userConfigurationsById.ContainsKey(userConfiguration.Id))
            {
                throw new AlreadyExistsException("Cannot add user with ID '" + userConfiguration.Id + "' as the user already exists.");
            }

            // Both checks run before either insert, so a rejected user never leaves one lookup
            // updated without the other.
            if (userConfigurationsByUsername.ContainsKey(userConfiguration.UserName))
            {
                throw new AlreadyExistsException("Cannot add user with the user name '" + userConfiguration.UserName + "' as the user already exists with ID '" + userConfigurationsByUsername[userConfiguration.UserName].Id + "'.");
            }

            // Add it to both lookups and persist the change.
            userConfigurationsById.TryAdd(userConfiguration.Id, userConfiguration);
            userConfigurationsByUsername.TryAdd(userConfiguration.UserName, userConfiguration);
            // Persisted only after both in-memory inserts, so a failing repository leaves the user
            // present in memory but not stored.
            userConfigurationRepository.PutConfiguration(userConfiguration);
        }

        /// <exception cref="NotFoundException" />
        public void RemoveUser(string userId)
        {
            // Check that the user exists.
            if (!userConfigurationsById.ContainsKey(userId))
            {
                throw new NotFoundException("The user with ID '" + userId + "' doesn't exist, so it cannot be removed.");
            }

            // Remove it from both lookups and persist the change.
            if (userConfigurationsById.TryRemove(userId, out UserConfiguration userConfig))
            {
                // The removed value supplies the user name, since the caller passes only the ID.
                userConfigurationsByUsername.TryRemove(userConfig.UserName, out userConfig);
            }

            userConfigurationRepository.RemoveConfiguration(userId);

            // Remove the user from any provisioned agents
            foreach (var agentConfig in agentConfigurations.Where(agent => agent.Value.Users != null && agent.Value.Users.Contains(userId)).Select(agent => agent.Value))
            {
                // Users is an IEnumerable and may be read-only, so a new list is built and a new
                // configuration replaces the old one.
                List<string> updatedUsers = agentConfig.Users.ToList();  
                updatedUsers.Remove(userId);
                // Goes through UpdateAgent so the pruned agent is persisted as well as replaced in
                // memory.
                var updatedAgentConfig = new AgentConfiguration(agentConfig.Id, agentConfig.LogOnName, agentConfig.Channels, agentConfig.MetaData, agentConfig.ProvisioningMode, updatedUsers);
                UpdateAgent(updatedAgentConfig);
            }
        }

        /// <exception cref="NotFoundException" />
        public void UpdateUser(UserConfiguration userConfiguration)
        {
            // Check that the user exists.
            if (!userConfigurationsById.ContainsKey(userConfiguration.Id))
            {
                throw new NotFoundException("The user with ID '" + userConfiguration.Id + "' doesn't exist.");
            }

            // Cache the current user configuration, including its current username.
            UserConfiguration userConfig = userConfigurationsById[userConfiguration.Id];

            // Ensure that a different user-name hasn't been supplied that clashes with an existing user
            if (userConfigurationsByUsername.ContainsKey(userConfiguration.UserName) && !string.Equals(userConfigurationsByUsername[userConfiguration.UserName].Id, userConfiguration.Id, StringComparison.Ordinal))
            {
                // Matching its own ID is allowed, so a user can keep its name or change only its
                // letter case.
                throw new AlreadyExistsException("Another user with the username '" + userConfiguration.UserName + "' already exists.");
            }

            // Update it in both lookups (reversing out the username change) and persist the change.
            userConfigurationsById[userConfiguration.Id] = userConfiguration;
            // Removes the old user name before adding the new one; done in the other order, a
            // case-only rename would be removed straight after being added. This overwrites
            // userConfig, which is not used afterwards.
            userConfigurationsByUsername.TryRemove(userConfig.UserName, out userConfig);
            userConfigurationsByUsername[userConfiguration.UserName] = userConfiguration;

            userConfigurationRepository.PutConfiguration(userConfiguration);
        }

        /// <exception cref="NotFoundException" />
        public UserConfiguration GetUserById(string userId)
        {
            // Look up the user by ID and return.
            if (!userConfigurationsById.TryGetValue(userId, out UserConfiguration userConfig))
            {
                throw new NotFoundException("A user with the ID '" + userId + "' doesn't exist.");
            }

            return userConfig;
        }

        /// <exception cref="NotFoundException" />
        public UserConfiguration GetUserByUserName(string userName)
        {
            // Look up the user by user-name and return.
            if (!userConfigurationsByUsername.TryGetValue(userName, out UserConfiguration userConfig))
            {
                throw new NotFoundException("A user with the user name '" + userName + "' doesn't exist.");
            }

            return userConfig;
        }

        public IEnumerable<UserConfiguration> GetAllUsers()
        {
            // Returns the live collection view, not a copy.
            return userConfigurationsById.Values;
        }

        public bool UserExists(string userId)
        {
            return userConfigurationsById.ContainsKey(userId);
        }

        /// <remarks>
        /// The user name supplied is matched in a case-insensitive fashion.
        /// </remarks>
        public bool IsSuperUser(string userName)
        {
            // A null super user, before SetSuperUser is called, means no name matches.
            return superUserUserName != null && superUserUserName.Equals(userName, StringComparison.OrdinalIgnoreCase);
        }

        /// Agent Configurations
        /// <exception cref="AlreadyExistsException" />
        public void AddAgent(AgentConfiguration agentConfiguration)
        {
            // Add to the lookup (and detect a duplicate in the process) and persist.
            if (!agentConfigurations.TryAdd(agentConfiguration.Id, agentConfiguration))
            {
                throw new AlreadyExistsException("An agent already exists with the specified ID '" + agentConfiguration.Id + "'.");
            }

            agentConfigurationRepository.PutConfiguration(agentConfiguration);
        }

        /// <exception cref="NotFoundException" />
        public void RemoveAgent(string agentId)
        {
            // Remove and ensure the configuration existed and persist the change.
            if (!agentConfigurations.TryRemove(agentId, out _))
            {
                throw new NotFoundException("Cannot remove agent with ID '" + agentId + "' as no such agent exists.");
            }

            agentConfigurationRepository.RemoveConfiguration(agentId);
        }

        /// <exception cref="NotFoundException" />
        public void UpdateAgent(AgentConfiguration agentConfiguration)
        {
            // Replace in the lookup and persist.
            if (!agentConfigurations.ContainsKey(agentConfiguration.Id))
            {
                throw new NotFoundException("Cannot update agent with ID '" + agentConfiguration.Id + "' as no such agent exists.");
            }

            agentConfigurations[agentConfiguration.Id] = agentConfiguration;
            agentConfigurationRepository.PutConfiguration(agentConfiguration);
        }

        /// <exception cref="NotFoundException" />
        public AgentConfiguration GetAgent(string agentId)
        {
            if (!agentConfigurations.TryGetValue(agentId, out AgentConfiguration agentConfiguration))
            {
                throw new NotFoundException("Agent with ID '" + agentId + "' does not exist.");
            }

            return agentConfiguration;
        }

        public IEnumerable<AgentConfiguration> GetAllAgents()
        {
            // Just look up in the agent lookup and return all.
            return agentConfigurations.Values;
        }

        public bool AgentExists(string agentId)
        {
            // Just check the lookup and return.
            return agentConfigurations.ContainsKey(agentId);
        }
        
        /// Throttle Configurations
        /// <exception cref="AlreadyExistsException" />
        public void AddThrottle(ThrottleConfiguration throttleConfiguration)
        {
            // Add to the throttleConfigurations
            if (throttleConfigurations.ContainsKey(throttleConfiguration.Id))
            {
                throw new AlreadyExistsException("A throttle already exists with the specified ID '" + throttleConfiguration.Id + "'.");
            }

            // Like the agent and user lookups, this is a ConcurrentDictionary, safe for concurrent
            // access.
            throttleConfigurations.Add(throttleConfiguration.Id, throttleConfiguration);
            throttleConfigurationRepository.PutConfiguration(throttleConfiguration);
        }

        /// <exception cref="NotFoundException" />
        public void RemoveThrottle(string throttleId)
        {
            // Remove from the repository
            if (!throttleConfigurations.ContainsKey(throttleId))
            {
                throw new NotFoundException("Throttle with ID '" + throttleId + "' doesn't exist, so it can't be removed.");
            }

            throttleConfigurations.Remove(throttleId);
            throttleConfigurationRepository.RemoveConfiguration(throttleId);
        }

        /// <exception cref="NotFoundException" />
        public void UpdateThrottle(ThrottleConfiguration throttleConfiguration)
        {
            // Update the provisioned throttle
            if (!throttleConfigurations.ContainsKey(throttleConfiguration.Id))
            {
                throw new NotFoundException("Cannot update throttle with ID '" + throttleConfiguration.Id + "' as no throttle with that ID exists.");
            }

            ThrottleConfiguration oldConfiguration = throttleConfigurations[throttleConfiguration.Id];

            // The type is fixed for the life of a throttle; only the threshold and agents may
            // change.
            if (oldConfiguration.ThrottleType != throttleConfiguration.ThrottleType)
            {
                throw new DifferentThrottleTypeException($"Cannot update throttle with ID '{throttleConfiguration.Id}' with a different throttle type (current: {oldConfiguration.ThrottleType}, new: {throttleConfiguration.ThrottleType}).");
            }

            throttleConfigurations[throttleConfiguration.Id] = throttleConfiguration;
            throttleConfigurationRepository.PutConfiguration(throttleConfiguration);
        }
        
        /// <exception cref="NotFoundException" />
        public ThrottleConfiguration GetThrottle(string throttleId)
        {
            if (!throttleConfigurations.ContainsKey(throttleId))
            {
                throw new NotFoundException("Throttle with ID '" + throttleId + "' doesn't exist.");
            }

            return throttleConfigurations[throttleId];
        }

        public IEnumerable<ThrottleConfiguration> GetAllThrottles()
        {            
            return throttleConfigurations.Values;
        }

        public bool ThrottleExists(string throttleId)
        {
            return throttleConfigurations.ContainsKey(throttleId);
        }

        public IEnumerable<ThrottleConfiguration> GetThrottlesForAgent(string agentId)
        {
            // Throttles with null Agents, as the single-ID constructor leaves it, match no agent.
            return throttleConfigurations.Select(tc => tc.Value).Where(tc => tc.Agents != null && tc.Agents.Contains(agentId));
        }
    }
}

using CaldaVex.Core.FrontEnd.FoundationApi.Model;
using System;
using System.Collections.Generic;

namespace CaldaVex.Core.FrontEnd.FoundationApi.Provisioning
{
    /// <summary>
    /// Provisions users and agents used by the collaboration farm.
    /// </summary>
    public interface IProvisioningManager
    {
        /// <summary>
        /// Sets the given user as a super user. Verifies that the given user exists in the 
        /// entitlements and crashes if the user doesn't.
        /// </summary>
        /// <param name="userName">The name of the user to set as super user.</param>
        void SetSuperUser(string userName);


        /// <summary>
        /// Adds a new user based on the given username, password, and domain.
        /// </summary>
        /// <param name="userConfiguration">The configuration of the user to add.</param>
        /// <exception cref="System.ArgumentException" />
        /// <exception cref="System.ArgumentNullException" />
        /// <exception cref="CaldaVex.Core.FrontEnd.FoundationApi.Provisioning.UserAlreadyExistsException" />
        void AddUser(UserConfiguration userConfiguration);


        /// <summary>
        /// Removes the user based on the given id. Crashes if the user doesn't exist
        /// in the entitlements.
        /// </summary>
        /// <param name="userId">The id of the user to remove.</param>
        void RemoveUser(string userId);


        /// <summary>
        /// Updates the user based on the given userConfiguration. User is determined by the Id in the configuration.
        /// </summary>
        /// <param name="userConfiguration">The new configuration of the user.</param>
        /// <exception cref="System.ArgumentNullException"/>
        /// <exception cref="System.ArgumentException"/>
        void UpdateUser(UserConfiguration userConfiguration);


        /// <summary>
        /// Gets a user by it's id.
        /// </summary>
        /// <param name="userId">The id of the user to return.</param>
        /// <returns>The user requested if it exists, null otherwise.</returns>
        UserConfiguration GetUserById(string userId);


        /// <summary>
        /// Gets a user by it's username.
        /// </summary>
        /// <param name="userName">The username of the user to return.</param>
        /// <returns>The user requested if it exists, null otherwise.</returns>
        UserConfiguration GetUserByUserName(string userName);


        /// <summary>
        /// Determines if the given user is a super user.
        /// </summary>
        /// <param name="userName">The username of the user to check.</param>
        /// <returns>True if the user is a superuser, false if they aren't.</returns>
        bool IsSuperUser(string userName);


        /// <summary>
        /// Adds a new agent that will eventually be pooled with other agents. Acts 
        /// as the concept of farm, where all agents are pooled. Crashes when adding
        /// an agent that already exists and if the name of the agent is blank.
        /// </summary>
        /// <param name="agentConfiguration">The configuration of the agent to add.</param>
        void AddAgent(AgentConfiguration agentConfiguration);


        /// <summary>
        /// Removes an agent so that they won't be pooled any more, crashes
        /// if the provided agent id isn't in the provisioning.
        /// </summary>
        /// <param name="agentId">The id of the agent to remove.</param>
        void RemoveAgent(string agentId);


        /// <summary>
        /// Updates an agent based the provided configuration. The agent to update is determined by the Id in the configuration.
        /// </summary>
        /// <param name="agentConfiguration">The new configuration of the agent.</param>
        /// <exception cref="System.ArgumentNullException"/>
        /// <exception cref="System.ArgumentException"/>
        void UpdateAgent(AgentConfiguration agentConfiguration);


        /// <summary>
        /// Gets an agent based on its id. Returns null if an agent with
        /// that id doesn't exist.
        /// </summary>
        /// <param name="agentId">The id of the agent to return.</param>
        /// <returns>The agent requested, null otherwise.</returns>
        AgentConfiguration GetAgent(string agentId);


        /// <summary>
        /// Returns all of the agents that are currently configured.
        /// </summary>
        /// <returns>An enumerable of the agents that are currently configured.</returns>
        IEnumerable<AgentConfiguration> GetAllAgents();


        /// <summary>
        /// Gets all of the users
        /// </summary>
        IEnumerable<UserConfiguration> GetAllUsers();


        /// <summary>
        /// Returns if the given agentId is already provisioned.
        /// </summary>
        /// <param name="agentId">The id of the agent to check is already provisioned</param>
        /// <returns>True if the agentId is already provisioned, false otherwise.</returns>
        bool AgentExists(string agentId);


        /// <summary>
        /// Returns if the given userId is already provisioned.
        /// </summary>
        /// <param name="userId">The id of the user to check is already provisioned</param>
        /// <returns>True if the userId is already provisioned, false otherwise.</returns>
        bool UserExists(string userId);


        /// <summary>
        /// Adds a new throttle. Throttles are assigned to agents. Certain throttles,
        /// concurrent transfer throttles, can be assigned to users as well.
        /// </summary>
        void AddThrottle(ThrottleConfiguration throttleConfiguration);


        /// <summary>
        /// Removes the throttle from the entitlements.
        /// </summary>
        /// <param name="throttleId">The id of the throttle to remove.</param>
        void RemoveThrottle(string throttleId);


        /// <summary>
        /// Updates an throttle from the entitlements.
        /// </summary>
        /// <param name="throttleConfiguration">The new configuration of the throttle.</param>
        /// <exception cref="System.ArgumentNullException"/>
        /// <exception cref="System.ArgumentException"/>
        void UpdateThrottle(ThrottleConfiguration throttleConfiguration);


        /// <summary>
        /// Gets a throttle based on its id. Returns null if an agent with
        /// that id doesn't exist.
        /// </summary>
        /// <param name="throttleId">The id of the throttle to return.</param>
        /// <returns>The throttle requested, null otherwise.</returns>
        ThrottleConfiguration GetThrottle(string throttleId);


        /// <summary>
        /// Returns all of the throttles that are currently configured.
        /// </summary>
        /// <returns>An enumerable of the throttles that are currently configured.</returns>
        IEnumerable<ThrottleConfiguration> GetAllThrottles();


        /// <summary>
        /// Returns if the given throttleId is already provisioned.
        /// </summary>
        /// <param name="throttleId">The id of the throttle to check is already provisioned</param>
        /// <returns>True if the throttleId is already provisioned, false otherwise.</returns>
        bool ThrottleExists(string throttleId);


        /// <summary>
        /// Returns all of the Throttles that are currently attached to the given agentId.
        /// </summary>
        /// <param name="agentId">The agent requested.</param>
        /// <returns>An enumerable of the throttles that are currently set on the agent
        /// with the provided agent id.</returns>
        IEnumerable<ThrottleConfiguration> GetThrottlesForAgent(string agentId);
    }
}

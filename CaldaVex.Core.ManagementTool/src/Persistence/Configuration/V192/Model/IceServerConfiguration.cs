namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V192.Model
{
    /// <summary>
    /// ICE Server configuration details.
    /// </summary>
    public sealed class IceServerConfiguration
    {
        /// <summary>
        /// Allows instantiation of an ICE server configuration to be potentially added to the staging file.
        /// </summary>
        /// <param name="serverAddress">The server address.</param>
        /// <param name="userName">The username for authentication, expected to be null/empty if no auth required.</param>
        /// <param name="password">The password for authentication, expected to be null/empty if no auth required.</param>
        public IceServerConfiguration(string serverAddress, string userName, string password)
        {
            // Stored in the order address, username, password, which is the order a tuple
            // serialiser would need to keep.
            this.ServerAddress = serverAddress;
            this.UserName = userName;
            this.Password = password;
        }

        /// <summary>
        /// Gets the server address.
        /// </summary>
        public string ServerAddress { get; }

        /// <summary>
        /// Gets the username for authentication.
        /// </summary>
        public string UserName { get; }

        /// <summary>
        /// Gets the password for authentication.
        /// </summary>
        public string Password { get; }
    }
}

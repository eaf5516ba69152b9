namespace CaldaVex.Core.FrontEnd.FoundationApi.Model
{
    /// <summary>Represents the Gateway connection customisation configuration applied to each user of the Collaboration-based Gateways.</summary>
    public sealed class UserConfiguration : AbstractConfiguration
    {
        /// <summary>The user name.</summary>
        public string UserName { get; }

        /// <summary>Creates a new instance of the <see cref="UserConfiguration" /> class.</summary>
        /// <param name="id">The ID of the user configuration.</param>
        /// <param name="username">The user name of the user.</param>
        public UserConfiguration(string id, string username) : base(id)
        {
            // User names must be unique ignoring case; ProvisioningManager enforces this, not this
            // class.
            UserName = username;
        }
    }
}

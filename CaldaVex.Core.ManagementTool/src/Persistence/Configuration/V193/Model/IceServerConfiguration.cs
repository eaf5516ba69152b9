/*
 * Holds one ICE server entry: address, user name and password, each stored as passed and
 * read-only. It is the only public type among these models, so code outside this assembly can use
 * it.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V193.Model
{
    public sealed class IceServerConfiguration
    {
        public IceServerConfiguration(
            string serverAddress,
            string userName,
            string password)
        {
            this.ServerAddress = serverAddress;
            this.UserName = userName;
            this.Password = password;
        }

        public string ServerAddress
        {
            get;
        }

        public string UserName
        {
            get;
        }

        public string Password
        {
            get;
        }
    }
}

/*
 * Describes one ICE server entry by address, user name and password, all plain strings fixed at
 * construction; the class is public while the other sections are internal.
 */
using System.Security;
using System.Security.Cryptography.X509Certificates;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V194.Model {
    public sealed class IceServerConfiguration {

        public IceServerConfiguration(string serverAddress, string userName, string password) {
            this.ServerAddress = serverAddress;
            this.UserName = userName;
            this.Password = password;
        }

        public string ServerAddress { get; }

        public string UserName { get; }

        public string Password { get; }
    }

}

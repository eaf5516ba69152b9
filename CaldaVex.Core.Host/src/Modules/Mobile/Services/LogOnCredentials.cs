using System.Runtime.Serialization;

namespace CaldaVex.Core.Host.Modules.Mobile.Services
{
    /// <summary>
    /// The credentials a user sends to the <see cref="HostIdentificationService" /> for a log-on token.
    /// </summary>
    [DataContract]
    public sealed class LogOnCredentials
    {
        /// <summary>
        /// Gets or sets the user name.
        /// </summary>
        [DataMember(Name = "userName")]
        public string UserName { get; set; }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        [DataMember(Name = "password")]
        public string Password { get; set; }
    }
}

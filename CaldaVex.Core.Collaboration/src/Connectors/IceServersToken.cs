using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors
{
    /// <summary>
    /// Provides a token which contains connection details to an ICE server, utilized by <see cref="IIceServersConnector"/>.
    /// </summary>
    public sealed class IceServersToken
    {
        /// <summary>
        /// Instantiates a new <see cref="IceServersToken"/>.
        /// </summary>
        /// <param name="userName">
        /// The user name for the ICE server token.
        /// </param>
        /// <param name="password">
        /// The password for the ICE server token.
        /// </param>
        /// <param name="duration">
        /// How long the token will be valid for.
        /// </param>
        /// <param name="iceServersDetails">
        /// The ICE server details which the token is for.
        /// </param>
        public IceServersToken(string userName, string password, TimeSpan duration, IEnumerable<IceServerDetails> iceServersDetails)
        {
            // Only the server list is required. User name and password may be null, and Duration
            // is not checked for sign.
            AssertionHelper.NotNull(iceServersDetails, nameof(iceServersDetails));

            UserName = userName;
            Password = password;
            Duration = duration;
            IceServersDetails = iceServersDetails;
        }

        /// <summary>
        /// Gets the user name for the ICE server token.
        /// </summary>
        public string UserName { get; }

        /// <summary>
        /// Gets the password for the ICE server token.
        /// </summary>
        public string Password { get; }

        /// <summary>
        /// Gets how long the token will be valid for.
        /// </summary>
        public TimeSpan Duration { get; }

        /// <summary>
        /// Gets the ICE server details which the token is for.
        /// </summary>
        public IEnumerable<IceServerDetails> IceServersDetails { get; }

        /// <summary>
        /// Provides a string representation of the token.
        /// </summary>
        /// <returns>
        /// The string representation.
        /// </returns>
        public override string ToString()
        {
            return $"[ICE Servers Token: User Name='{UserName ?? "<none>"}', Password='{(Password != null ? "<redacted>" : "<none>")}', Duration='{Duration}', ICE Server Details='{(IceServersDetails.Any() ? string.Join(", ", IceServersDetails) : "<none>")}']";
        }
    }
}

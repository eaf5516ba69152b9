using System;

namespace CaldaVex.Core.FrontEnd.Agent
{
    /// <summary>
    /// A channel request that failed because the agent lacks permission in that channel.
    /// </summary>
    [Serializable]
    public class NoChannelPermissionException : ChannelRequestFailedException
    {
        public NoChannelPermissionException(string message) : base(message)
        {
        }
    }
}

/*
 * Declares a conversation participant with a URI, a display name and active media types. Each of
 * its endpoints points back to the participant and lists its own active media types.
 */
using System;
using System.Collections.Generic;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration
{
    public interface IWrappedConversationParticipant
    {
        string Uri { get; }
        string DisplayName { get; }
        IEnumerable<string> ActiveMediaTypes { get; }
        IEnumerable<IWrappedParticipantEndpoint> GetParticipantEndpoints();
    }

    public interface IWrappedParticipantEndpoint
    {
        IWrappedConversationParticipant RemoteParticipant { get; }
        IEnumerable<string> ActiveMediaTypes { get; }
    }
}

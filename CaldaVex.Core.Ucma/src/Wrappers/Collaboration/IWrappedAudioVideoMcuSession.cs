/*
 * Wrapper over an audio-video MCU session that raises property change events for the session and
 * for its participant endpoints.
 */
using System;

using CaldaVex.Core.Ucma.Wrappers.Utilities;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration
{
    public interface IWrappedAudioVideoMcuSession : IEventWrapper
    {
        event EventHandler<WrappedAudioVideoMcuSessionPropertiesChangedEventArgs> PropertiesChangedEvent;
        event EventHandler<WrappedAudioVideoMcuParticipantEndpointPropertiesChangedEventArgs> ParticipantEndpointPropertiesChanged;

        /// <summary>
        /// Follows the Try pattern, returning a success flag and passing the properties back
        /// through the out parameter.
        /// </summary>
        bool TryGetParticipantEndpointPropeties(IWrappedParticipantEndpoint wrappedParticipantEndpoint, out WrappedAudioVideoMcuParticipantEndpointProperties properties);
    }
}

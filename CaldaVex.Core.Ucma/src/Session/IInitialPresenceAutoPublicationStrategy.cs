/*
 * Turns an optional initial presence state and an audio support flag into auto-publication
 * settings. The audio flag defaults to false.
 */
using CaldaVex.Core.Collaboration.Model.Users;

namespace CaldaVex.Core.Ucma.Session
{
    internal interface IInitialPresenceAutoPublicationStrategy
    {
        IInitialPresenceAutoPublicationSettings RegisterInitialPresenceState(PresenceState? initialPresenceState, bool isAudioSupported = false);
    }
}

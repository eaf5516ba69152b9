using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Infrastructure.Ucma50.Utilities;
using Microsoft.Rtc.Collaboration.AudioVideo;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Utilities;
using System;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.Audio
{
    /// <summary>
    /// Wrapper around an <see cref="Microsoft.Rtc.Collaboration.AudioVideo.AudioVideoMcuSession"/> to allow for mock testing.
    /// </summary>
    internal sealed partial class WrappedAudioVideoMcuSession : IWrappedAudioVideoMcuSession, IEventWrapper
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="WrappedAudioVideoMcuSession"/> class.
        /// </summary>
        /// <param name="audioVideoMcuSession">The <see cref="Microsoft.Rtc.Collaboration.AudioVideo.AudioVideoMcuSession"/> to wrap.</param>
        public WrappedAudioVideoMcuSession(AudioVideoMcuSession audioVideoMcuSession)
        {
            // The wrapper subscribes to the session at once, so a null session has to be rejected
            // before any handler is attached.
            AssertionHelper.NotNull(audioVideoMcuSession, "audioVideoMcuSession");

            AudioVideoMcuSession = audioVideoMcuSession;

            // These subscriptions keep this wrapper reachable from the session until
            // UnregisterEventHandlers removes them.
            AudioVideoMcuSession.PropertiesChanged += OnAudioVideoMcuSessionPropertiesChanged;
            AudioVideoMcuSession.ParticipantEndpointPropertiesChanged += OnParticipantEndpointPropertiesChanged;
        }

        #endregion Constructors

        #region Events

        /// <summary>
        /// Event fired when properties have changed on the <see cref="AudioVideoMcuSession"/>.
        /// </summary>
        public event EventHandler<WrappedAudioVideoMcuSessionPropertiesChangedEventArgs> PropertiesChangedEvent;

        /// <summary>
        /// Event fired when the properties of the endpoint have changed.
        /// </summary>
        public event EventHandler<WrappedAudioVideoMcuParticipantEndpointPropertiesChangedEventArgs> ParticipantEndpointPropertiesChanged;

        #endregion Events

        #region Public Properties

        /// <summary>
        /// The <see cref="Microsoft.Rtc.Collaboration.AudioVideo.AudioVideoMcuSession"/> that is wrapped.
        /// </summary>
        public AudioVideoMcuSession AudioVideoMcuSession { get; private set; }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Unregisters events handlers so that we can be garbage collected.
        /// </summary>
        public void UnregisterEventHandlers()
        {
            // Removes exactly the two handlers added in the constructor; calling this twice does
            // no harm, since removing an absent handler has no effect.
            AudioVideoMcuSession.PropertiesChanged -= OnAudioVideoMcuSessionPropertiesChanged;
            AudioVideoMcuSession.ParticipantEndpointPropertiesChanged -= OnParticipantEndpointPropertiesChanged;
        }

        /// <summary>
        /// Returns the participant endpoints audio-video MCU properties, if available.
        /// </summary>
        /// <param name="wrappedParticipantEndpoint">The wrapped <see cref="Microsoft.Rtc.Collaboration.ParticipantEndpoint"/>.</param>
        /// <param name="properties">The properties to return if they are available.</param>
        /// <returns>true if the properties are available for the endpoint; false otherwise.</returns>
        public bool TryGetParticipantEndpointPropeties(IWrappedParticipantEndpoint wrappedParticipantEndpoint, out WrappedAudioVideoMcuParticipantEndpointProperties properties)
        {
            // Only the concrete WrappedParticipantEndpoint carries the underlying endpoint, so a
            // mock or other implementation is rejected here.
            AssertionHelper.OfType(wrappedParticipantEndpoint, typeof(WrappedParticipantEndpoint), "wrappedParticipantEndpoint");

            var participantEndpoint = ((WrappedParticipantEndpoint)wrappedParticipantEndpoint).ParticipantEndpoint;

            AudioVideoMcuParticipantEndpointProperties outProperties;
            bool isAvailable = AudioVideoMcuSession.TryGetParticipantEndpointProperties(participantEndpoint, out outProperties);
            // The out value is set to null on failure so callers never see stale properties.
            if (!isAvailable)
            {
                properties = null;
                return false;
            }

            // The UCMA properties are converted to the wrapped type, so callers never depend on
            // the UCMA class.
            properties = UcmaToWrappedTypeConverter.ToWrapped(outProperties);
            return true;
        }

        #endregion Public Methods

        #region Event Handlers

        /// <summary>
        /// Forwards UCMA endpoint changes to subscribers as wrapped event args.
        /// </summary>
        private void OnParticipantEndpointPropertiesChanged(object sender, Microsoft.Rtc.Collaboration.ParticipantEndpointPropertiesChangedEventArgs<AudioVideoMcuParticipantEndpointProperties> eventArgs)
        {
            // SafeRaise is given the event by ref, so it reads the current subscriber list when it
            // fires.
            EventUtilities.SafeRaise(this, ref ParticipantEndpointPropertiesChanged, UcmaToWrappedTypeConverter.ToWrapped(eventArgs));
        }

        #endregion Event Handlers
    }
}

using System;
using JetBrains.Annotations;
using Microsoft.Rtc.Collaboration;
using Microsoft.Rtc.Collaboration.AudioVideo;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Utilities;
using CaldaVex.Core.Infrastructure.Ucma40.Utilities;

namespace CaldaVex.Core.Infrastructure.Ucma40.Collaboration.Audio
{
    /// <summary>
    /// This class encapsulates all behaviors pertaining to a <see cref="AudioVideoMcuSession"/> object.
    /// </summary>
    [UsedImplicitly]
    internal sealed partial class WrappedAudioVideoMcuSession : IWrappedAudioVideoMcuSession, IEventWrapper
    {
        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="WrappedAudioVideoMcuSession"/> class.
        /// </summary>
        /// <param name="audioVideoMcuSession">the <see cref="AudioVideoMcuSession"/> object to wrap</param>
        public WrappedAudioVideoMcuSession([NotNull] AudioVideoMcuSession audioVideoMcuSession)
        {
            // Checked before the handlers are attached so a null session fails at construction
            // rather than at the first subscription.
            AssertionHelper.NotNull(audioVideoMcuSession, "audioVideoMcuSession");

            AudioVideoMcuSession = audioVideoMcuSession;
            // Subscribing in the constructor means the wrapped session holds a reference to this
            // instance until UnregisterEventHandlers is called, so the wrapper stays reachable for
            // as long as the session is.
            AudioVideoMcuSession.PropertiesChanged += OnAudioVideoMcuSessionPropertiesChanged;
            AudioVideoMcuSession.ParticipantEndpointPropertiesChanged += OnParticipantEndpointPropertiesChanged;
        }

        #endregion constructors

        #region properties

        /// <summary>
        /// Gets the <see cref="AudioVideoMcuSession"/> object that is wrapped by this instance.
        /// </summary>
        public AudioVideoMcuSession AudioVideoMcuSession { get; }

        #endregion properties

        #region methods

        /// <summary>
        /// Unregisters the event handlers that this instance registered with the <see cref="AudioVideoMcuSession"/> object.
        /// </summary>
        public void UnregisterEventHandlers()
        {
            // Removes exactly the two handlers added in the constructor; calling this again is
            // harmless, since removing a handler that is not attached does nothing.
            AudioVideoMcuSession.PropertiesChanged -= OnAudioVideoMcuSessionPropertiesChanged;
            AudioVideoMcuSession.ParticipantEndpointPropertiesChanged -= OnParticipantEndpointPropertiesChanged;
        }

        /// <summary>
        /// Gets the <see cref="AudioVideoMcuParticipantEndpointProperties"/> for the specified <see cref="IWrappedParticipantEndpoint"/>.
        /// </summary>
        /// <param name="wrappedParticipantEndpoint">the <see cref="IWrappedParticipantEndpoint"/> to get the properties of</param>
        /// <param name="properties">the properties of the specified <see cref="IWrappedParticipantEndpoint"/></param>
        /// <returns>true if the the properties of the <see cref="IWrappedParticipantEndpoint"/> were obtained, otherwise false</returns>
        public bool TryGetParticipantEndpointPropeties(
            [NotNull] IWrappedParticipantEndpoint wrappedParticipantEndpoint,
            out WrappedAudioVideoMcuParticipantEndpointProperties properties)
        {
            // Only the concrete WrappedParticipantEndpoint can be unwrapped to the underlying
            // ParticipantEndpoint; any other implementation of the interface fails this assertion
            // before the cast below could throw.
            AssertionHelper.OfType(wrappedParticipantEndpoint, typeof(WrappedParticipantEndpoint), "wrappedParticipantEndpoint");
            ParticipantEndpoint ucmaParticipantEndpoint = ((WrappedParticipantEndpoint)wrappedParticipantEndpoint).ParticipantEndpoint;

            AudioVideoMcuParticipantEndpointProperties ucmaProperties;
            // When the session does not know this endpoint, the out parameter is set to null and
            // false is returned instead of throwing.
            if (!AudioVideoMcuSession.TryGetParticipantEndpointProperties(ucmaParticipantEndpoint, out ucmaProperties))
            {
                properties = null;
                return false;
            }

            // Reached only when the session returned properties for this endpoint, so callers get
            // either non-null properties with true or null with false.
            properties = UcmaToWrappedTypeConverter.ToWrapped(ucmaProperties);

            return true;
        }

        #endregion methods

        #region events

        /// <summary>
        /// Occurs when the properties of the wrapped session are changed.
        /// </summary>
        public event EventHandler<WrappedAudioVideoMcuSessionPropertiesChangedEventArgs> PropertiesChangedEvent;

        /// <summary>
        /// Occurs when a participant endpoint’s properties are changed.
        /// </summary>
        public event EventHandler<WrappedAudioVideoMcuParticipantEndpointPropertiesChangedEventArgs> ParticipantEndpointPropertiesChanged;

        /// <summary>
        /// Occurs when a participant endpoint’s properties are changed.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="eventArgs">The <see cref="ParticipantEndpointPropertiesChangedEventArgs{AudioVideoMcuParticipantEndpointProperties}"/> instance containing the event data.</param>
        private void OnParticipantEndpointPropertiesChanged(
            object sender,
            ParticipantEndpointPropertiesChangedEventArgs<AudioVideoMcuParticipantEndpointProperties> eventArgs)
        {
            // The UCMA event arguments are converted before raising, so subscribers only ever see
            // wrapped types. SafeRaise is given the event field by reference rather than a copied
            // delegate.
            EventUtilities.SafeRaise(this, ref ParticipantEndpointPropertiesChanged, UcmaToWrappedTypeConverter.ToWrapped(eventArgs));
        }
        #endregion events
    }
}

using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Infrastructure.Ucma50.Utilities;
using Microsoft.Rtc.Collaboration.AudioVideo;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.Audio
{
    /// <summary>
    /// The session-properties half of the wrapper around an <see cref="Microsoft.Rtc.Collaboration.AudioVideo.AudioVideoMcuSession"/>.
    /// </summary>
    internal sealed partial class WrappedAudioVideoMcuSession
    {
        #region Event Handlers

        /// <summary>
        /// Forwards UCMA session property changes to subscribers as wrapped event args.
        /// </summary>
        private void OnAudioVideoMcuSessionPropertiesChanged(object sender, Microsoft.Rtc.Collaboration.PropertiesChangedEventArgs<AudioVideoMcuSessionProperties> eventArgs)
        {
            EventUtilities.SafeRaise(this, ref PropertiesChangedEvent, UcmaToWrappedTypeConverter.ToWrapped(eventArgs));
        }

        #endregion Event Handlers
    }
}

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Microsoft.Rtc.Collaboration;
using Microsoft.Rtc.Collaboration.AudioVideo;
using Microsoft.Rtc.Collaboration.ComponentModel;
using Microsoft.Rtc.Internal.Collaboration;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.Audio
{
    #region AudioMediaProviderFactory
    /// <summary>
    /// Despite its name this factory serves both audio and video, and each call returns a new
    /// RelayingMediaProvider.
    /// </summary>
    internal sealed class AudioMediaProviderFactory : MediaProviderFactory
    {
        private static readonly Collection<string> SingletonMediaTypes
            = new Collection<string>() { "audio", "video" };

        /// <summary>
        /// A collection of media types supported by this factory.
        /// </summary>
        public override Collection<string> MediaTypes
        {
            get { return AudioMediaProviderFactory.SingletonMediaTypes; }
        }

        /// <summary>
        /// Method called by the Collaboration Platform to create an instance of
        /// an MediaProvider.
        /// </summary>
        /// <param name="mediaTypes">
        /// MediaTypes that are to be associated with an AudioVideoCall.
        /// </param>
        /// <param name="context">
        /// Factory context information.
        /// </param>
        /// <returns>
        /// MediaProvider instance.
        /// </returns>
        public override object Create(
            IEnumerable<string> mediaTypes,
            FactoryContext context)
        {
            // We only support the audio and video media types
            if (mediaTypes.Any(t => !AudioMediaProviderFactory.SingletonMediaTypes.Contains(
                t, StringComparer.OrdinalIgnoreCase)))
            {
                throw new NotSupportedException(
                    "This factory only supports the '"
                    + string.Join(",", AudioMediaProviderFactory.SingletonMediaTypes)
                    + "' media types.");
            }

            return new RelayingMediaProvider();
        }
    }
    #endregion
    #region AudioCallFactory
    /// <summary>
    /// Creates an AudioVideoCall for any set of types drawn from audio and video.
    /// </summary>
    internal sealed class AudioCallFactory : CallFactory
    {
        private static readonly Collection<string> SingletonMediaTypes
            = new Collection<string>() { "audio", "video" };

        /// <summary>
        /// A collection of media types supported by this factory.
        /// </summary>
        public override Collection<string> MediaTypes
        {
            get { return AudioCallFactory.SingletonMediaTypes; }
        }

        /// <summary>
        /// Method called by the Conversation to create an instance of
        /// an AudioVideoCall.
        /// </summary>
        /// <param name="mediaTypes">
        /// MediaTypes that are to be associated with an AudioVideoCall.
        /// </param>
        /// <param name="context">
        /// Factory context information.
        /// </param>
        /// <returns>
        /// AudioVideoCall instance.
        /// </returns>
        public override object Create(
            IEnumerable<string> mediaTypes,
            FactoryContext context)
        {
            // We only support the audio and video media types
            if (mediaTypes.Any(t => !AudioCallFactory.SingletonMediaTypes.Contains(
                t, StringComparer.OrdinalIgnoreCase)))
            {
                throw new NotSupportedException(
                    "This factory only supports the '"
                    + string.Join(",", AudioCallFactory.SingletonMediaTypes) 
                    + "' media types.");
            }

            return new AudioVideoCall(context.Conversation);
        }
    }
    #endregion
}

using System;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors
{
    /// <summary>
    /// Represents <see cref="EventArgs"/> that describe a change to the active modalities for a multi-party chat.
    /// </summary>
    public sealed class MultipartyChatActiveModalitiesChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Instantiates a new <see cref="MultipartyChatActiveModalitiesChangedEventArgs"/>.
        /// </summary>
        /// <param name="multipartyChatId">
        /// The ID of the multi-party chat.
        /// </param>
        /// <param name="activeModalities">
        /// The new active modalities for the multi-party chat.
        /// </param>
        public MultipartyChatActiveModalitiesChangedEventArgs(string multipartyChatId, SupportedChatModalities activeModalities)
        {
            // The chat ID must be non-empty. ActiveModalities is stored as given with no
            // validation.
            AssertionHelper.NotNullOrEmpty(multipartyChatId, "multipartyChatId");

            MultipartyChatId = multipartyChatId;
            ActiveModalities = activeModalities;
        }

        /// <summary>
        /// Gets the ID of the multi-party chat.
        /// </summary>
        public string MultipartyChatId { get; }

        /// <summary>
        /// Gets the new active modalities for the multi-party chat.
        /// </summary>
        public SupportedChatModalities ActiveModalities { get; }
    }
}

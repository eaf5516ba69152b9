using System;
using CaldaVex.Core.Collaboration.Connectors;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChats
{
    /// <summary>
    /// The event args for a changed set of supported chat modalities.
    /// </summary>
    internal sealed class MultipartyChatActiveModalitiesChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Constructs an instance of this class.
        /// </summary>
        /// <param name="activeModalities">The update set of supported modalities.</param>
        public MultipartyChatActiveModalitiesChangedEventArgs(SupportedChatModalities activeModalities)
        {
            this.ActiveModalities = activeModalities;
        }

        /// <summary>
        /// The updated set of supported modalties.
        /// </summary>
        public SupportedChatModalities ActiveModalities { get; }
    }
}

using Microsoft.Rtc.Collaboration.PersistentChat;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.PersistentChat
{
    /// <summary>
    /// Wrapper around <see cref="PersistentChatPreferenceBundle"/>.
    /// </summary>
    internal sealed class WrappedPersistentChatPreferenceBundle : IWrappedChatPreferenceBundle
    {
        private readonly PersistentChatPreferenceBundle persistentChatPreferenceBundle;

        /// <summary>
        /// Creates a new instance of the <see cref="WrappedPersistentChatPreferenceBundle"/> class.
        /// </summary>
        /// <param name="persistentChatPreferenceBundle">An instance to wrap.</param>
        public WrappedPersistentChatPreferenceBundle(PersistentChatPreferenceBundle persistentChatPreferenceBundle)
        {
            this.persistentChatPreferenceBundle = persistentChatPreferenceBundle;
        }

        /// <summary>
        /// Gets the Group Chat preference bundle label string.
        /// </summary>
        public string Label
        {
            get { return persistentChatPreferenceBundle.Label;}
        }

        /// <summary>
        /// Gets the revision to the preference bundle.
        /// </summary>
        public int SequenceId
        {
            get { return persistentChatPreferenceBundle.SequenceId; }
        }

        /// <summary>
        /// Gets the whole preference bundle string containing zipped XML.
        /// </summary>
        public string ZippedData
        {
            // Exposed under a different name than the SDK property to make clear the string is
            // compressed XML, not plain preference content.
            get { return persistentChatPreferenceBundle.Data; }
        }
    }
}

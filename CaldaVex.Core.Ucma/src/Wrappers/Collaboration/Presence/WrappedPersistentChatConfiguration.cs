using CaldaVex.Core.Common.Runtime;
using System.Collections.Generic;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence
{
    /// <summary>
    /// Composite class that describes the persistent chat configuration in Microsoft Skype for
    /// Business Online and management client through the Unified Communications Managed API (UCMA).
    /// </summary>
    public sealed class WrappedPersistentChatConfiguration
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WrappedPersistentChatConfiguration"/> class.
        /// </summary>
        /// <param name="isPersistentChatEnabled"><see langword="true" /> if persistent chat is enabled; otherwise, <see langword="false" />.</param>
        /// <param name="defaultPersistentChatUri">The Persistent Chat URI.</param>
        /// <param name="persistentChatUris">An <see cref="IEnumerable{T}"/> that contains the persistent chat URIs.</param>
        public WrappedPersistentChatConfiguration(bool isPersistentChatEnabled, string defaultPersistentChatUri, IEnumerable<string> persistentChatUris)
        {
            // Both values are required even when persistent chat is disabled; an empty URI string
            // or an empty sequence is still accepted.
            AssertionHelper.NotNull(defaultPersistentChatUri, nameof(defaultPersistentChatUri));
            AssertionHelper.NotNull(persistentChatUris, nameof(persistentChatUris));

            this.IsPersistentChatEnabled = isPersistentChatEnabled;
            this.DefaultPersistentChatUri = defaultPersistentChatUri;
            // The sequence is stored lazily and is not copied.
            this.PersistentChatUris = persistentChatUris;
        }

        /// <summary>
        /// Gets a value that indicates whether persistent chat is enabled.
        /// </summary>
        public bool IsPersistentChatEnabled { get; }

        /// <summary>
        /// Gets the Persistent Chat URI.
        /// </summary>
        public string DefaultPersistentChatUri { get; }

        /// <summary>
        /// Gets an <see cref="IEnumerable{T}"/> that contains the persistent chat URIs.
        /// </summary>
        public IEnumerable<string> PersistentChatUris { get; }
    }
}

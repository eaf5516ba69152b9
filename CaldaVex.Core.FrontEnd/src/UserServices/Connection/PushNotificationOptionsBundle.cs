using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;
using System.Collections.Generic;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection
{
    /// <summary>
    /// Describes a <see cref="IPushNotificationOptions"/> and its associated metadata.
    /// </summary>
    public sealed class PushNotificationOptionsBundle
    {
        /// <summary>
        /// Creates a new <see cref="PushNotificationOptionsBundle"/>.
        /// </summary>
        /// <param name="options">push notifications options (can be <code>null</code>)</param>
        /// <param name="metadata">associated metadata (cannot be <code>null</code>)</param>
        public PushNotificationOptionsBundle(IPushNotificationOptions options, IEnumerable<AbstractMetadata> metadata)
        {
            // Only the metadata is required; options may be null and are stored as given.
            AssertionHelper.NotNull(metadata, nameof(metadata));

            this.Options = options;
            // The sequence is stored as given, so a lazy enumerable is enumerated each time a
            // caller reads it.
            this.Metadata = metadata;
        }

        /// <summary>
        /// the wrapped <see cref="IPushNotificationOptions"/> (can be <code>null</code>)
        /// </summary>
        public IPushNotificationOptions Options { get; }

        /// <summary>
        /// the wrapped metadata
        /// </summary>
        public IEnumerable<AbstractMetadata> Metadata { get; }
    }
}

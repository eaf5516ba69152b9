/*
 * Declares presence for the endpoint's owner. It subscribes, publishes and deletes presence
 * categories, publishes a note and acknowledges subscribers. Events report category, presence,
 * subscription-state and subscriber notifications.
 */
using System;
using System.Collections.Generic;

using System.Threading.Tasks;
using CaldaVex.Core.Ucma.Wrappers.Utilities;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence
{
    public interface IWrappedLocalOwnerPresence : IEventWrapper
    {
        event EventHandler<WrappedCategoryNotificationReceivedEventArgs> CategoryNotificationReceived;
        event EventHandler<WrappedLocalPresentityNotificationEventArgs> PresenceNotificationReceived;
        event EventHandler<WrappedPresenceSubscriptionStateChangedEventArgs> PresenceSubscriptionStateChanged;
        event EventHandler<WrappedSubscriberNotificationEventArgs> SubscriberNotificationReceived;

        /// <summary>
        /// Publish and delete both take categories of the type that IWrappedPresenceCategoryFactory
        /// creates.
        /// </summary>
        Task AcknowledgeSubscriberAsync(string subscriberId);
        Task PublishPresenceAsync(IEnumerable<IWrappedPresenceCategoryWithMetadata> presenceCategories);
        Task PublishPresenceNoteAsync(string userNote);
        Task DeletePresenceAsync(IEnumerable<IWrappedPresenceCategoryWithMetadata> presenceCategories);

        Task SubscribeAsync();
    }
}

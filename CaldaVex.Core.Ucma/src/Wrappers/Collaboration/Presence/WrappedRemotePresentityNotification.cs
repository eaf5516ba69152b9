using System.Collections.Generic;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence
{
    /// <summary>
    /// Composite class that contains presence information about a remote presentity in Microsoft Skype for Business Online and management client through the Unified Communications Managed API (UCMA) 5.0 Core SDK.
    /// </summary>
    public sealed class WrappedRemotePresentityNotification
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WrappedRemotePresentityNotification"/> class.
        /// </summary>
        /// <param name="presentityUri">The presence data associated with the remote user or group.</param>
        /// <param name="contactCard">The contact card that contains data about the availability and status of a Microsoft Skype for Business Online and management client through the Unified Communications Managed API (UCMA) 5.0 Core SDK user or a user's device.</param>
        /// <param name="outOfOfficeNote">An out-of-office note that contains data about the user or user's device in an "out of office" status.</param>
        /// <param name="personalNote">A personal note that contains information about the relationship that is shared between the user and the presence subscriber.</param>
        /// <param name="aggregatedPresenceState">The aggregated presence state for a remote presentity.</param>
        /// <param name="sourceNetwork">A <see cref="WrappedSourceNetwork"/> value that specifies the source network of a notification.</param>
        /// <param name="serviceCapabilities">A <see cref="WrappedServices"/> value that specifies the features of Microsoft Skype for Business Online and management client through the Unified Communications Managed API (UCMA) 5.0 Core SDK that are available to the user or user device.</param>
        /// <param name="presenceCategories">The presence data that is associated with the user or group.</param>
        public WrappedRemotePresentityNotification(string presentityUri, WrappedContactCard contactCard, WrappedNote outOfOfficeNote, WrappedNote personalNote, WrappedAggregatedPresenceState aggregatedPresenceState, WrappedSourceNetwork sourceNetwork, WrappedServices serviceCapabilities, IEnumerable<IWrappedPresenceCategoryWithMetadata> presenceCategories)
        {
            // No argument is checked; the URI and every section may be null.
            this.PresentityUri = presentityUri;
            this.ContactCard = contactCard;
            this.OutOfOfficeNote = outOfOfficeNote;
            this.PersonalNote = personalNote;
            this.AggregatedPresenceState = aggregatedPresenceState;
            this.SourceNetwork = sourceNetwork;
            this.ServiceCapabilities = serviceCapabilities;
            // This sequence may be null, unlike the categories in the notification data type,
            // which are required.
            this.PresenceCategories = presenceCategories;
        }

        /// <summary>
        /// Gets the presence data associated with the remote user or group.
        /// </summary>
        public string PresentityUri { get; }

        /// <summary>
        /// Gets the contact card that contains data about the availability and status of a Microsoft Skype for Business Online and management client through the Unified Communications Managed API (UCMA) 5.0 Core SDK user or a user's device.
        /// </summary>
        public WrappedContactCard ContactCard { get; }

        /// <summary>
        /// Gets an out-of-office note that contains data about the user or user's device in an "out of office" status.
        /// </summary>
        public WrappedNote OutOfOfficeNote { get; }

        /// <summary>
        /// Gets a personal note that contains information about the relationship that is shared between the user and the presence subscriber.
        /// </summary>
        public WrappedNote PersonalNote { get; }

        /// <summary>
        /// Gets the aggregated presence state for a remote presentity.
        /// </summary>
        public WrappedAggregatedPresenceState AggregatedPresenceState { get; }

        /// <summary>
        /// Gets a <see cref="WrappedSourceNetwork"/> value that specifies the source network of a notification.
        /// </summary>
        public WrappedSourceNetwork SourceNetwork { get; }

        /// <summary>
        /// Gets a <see cref="WrappedServices"/> value that specifies the features of Microsoft Skype for Business Online and management client that are available to the user or user device.
        /// </summary>
        public WrappedServices ServiceCapabilities { get; }

        /// <summary>
        /// Gets the presence data that is associated with the user or group.
        /// </summary>
        public IEnumerable<IWrappedPresenceCategoryWithMetadata> PresenceCategories { get; }
    }
}

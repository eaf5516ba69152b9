using CaldaVex.Core.Common.Runtime;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence
{
    /// <summary>
    /// <see cref="EventArgs"/> class for events that indicate the reception of
    /// a local presentity notification.
    /// </summary>
    public sealed class WrappedLocalPresentityNotificationEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WrappedLocalPresentityNotificationEventArgs"/> class.
        /// </summary>
        /// <param name="aggregatePresenceState">An <see cref="WrappedAggregatedPresenceState"/> instance that contains the aggregate presence information for the signed-in user or device.</param>
        /// <param name="allCategories">An <see cref="IEnumerable{T}"/> instance that contains <see cref="IWrappedPresenceCategoryWithMetadata"/> instances with metadata.</param>
        /// <param name="selfUsageCategories">An <see cref="IEnumerable{T}"/> instance that contains <see cref="IWrappedPresenceCategoryWithMetadata"/> instances with metadata that specify the state of the user.</param>
        /// <param name="contactCard">A <see cref="WrappedContactCard"/> value that describes contact information for the to be subscriber of this user.</param>
        /// <param name="endpointPresenceState">An <see cref="IWrappedPresenceStateCategory"/> value that represents the presence state of an associated endpoint.</param>
        /// <param name="outOfOfficeNote">An <see cref="WrappedNote"/> value that indicates the out of office note that is associated with the user or device.</param>
        /// <param name="personalNote">An <see cref="WrappedNote"/> value that indicates a personal note that is associated with the user or device.</param>
        /// <param name="serverCapabilities">A <see cref="WrappedServices"/> value that specifies the features of Microsoft Skype for Business Online and management client through the Unified Communications Managed API (UCMA) 5.0 Core SDK that are available to the user or device.</param>
        /// <param name="userPresenceState">An <see cref="IWrappedPresenceStateCategory"/> value that represents the most recently published presence state of the user.</param>
        /// <param name="presenceCategories">An <see cref="IEnumerable{T}"/> instance that contains <see cref="IWrappedPresenceCategoryWithMetadata"/> instances that represents all the presence category that requested from the presence source.</param>
        /// <exception cref="ArgumentNullException"><paramref name="allCategories"/> is <see langword="null"/>.<br/>
        /// -or-<br/>
        /// <paramref name="selfUsageCategories"/> is <see langword="null"/>.</exception>
        public WrappedLocalPresentityNotificationEventArgs(WrappedAggregatedPresenceState aggregatePresenceState, IEnumerable<IWrappedPresenceCategoryWithMetadata> allCategories, IEnumerable<IWrappedPresenceCategoryWithMetadata> selfUsageCategories, WrappedContactCard contactCard, IWrappedPresenceStateCategory endpointPresenceState, WrappedNote outOfOfficeNote, WrappedNote personalNote, WrappedServices serverCapabilities, IWrappedPresenceStateCategory userPresenceState, IEnumerable<IWrappedPresenceCategoryWithMetadata> presenceCategories)
        {
            // Only these two collections are required; every other argument may be null, because a
            // notification may carry only some of the sections.
            AssertionHelper.NotNull(allCategories, nameof(allCategories));
            AssertionHelper.NotNull(selfUsageCategories, nameof(selfUsageCategories));

            // The parameter is named aggregatePresenceState, but the property is named
            // AggregatedPresenceState.
            this.AggregatedPresenceState = aggregatePresenceState;
            this.AllCategories = allCategories;
            this.SelfUsageCategories = selfUsageCategories;
            this.ContactCard = contactCard;
            // The endpoint state parameter is exposed under the name MachinePresenceState.
            this.MachinePresenceState = endpointPresenceState;
            this.OutOfOfficeNote = outOfOfficeNote;
            this.PersonalNote = personalNote;
            // The serverCapabilities parameter is exposed under the name ServiceCapabilities.
            this.ServiceCapabilities = serverCapabilities;
            this.UserPresenceState = userPresenceState;
            // PresenceCategories is not null-checked, unlike the two category collections above
            // it, so readers must allow for null here.
            this.PresenceCategories = presenceCategories;
        }

        /// <summary>
        /// Gets an <see cref="IEnumerable{T}"/> instance that contains <see cref="IWrappedPresenceCategoryWithMetadata"/> instances with metadata.
        /// </summary>
        /// <value>
        /// An <see cref="IEnumerable{T}"/> value that contains <see cref="IWrappedPresenceCategoryWithMetadata"/> instances with metadata.
        /// </value>
        public IEnumerable<IWrappedPresenceCategoryWithMetadata> AllCategories { get; }

        /// <summary>
        /// Gets an <see cref="WrappedAggregatedPresenceState"/> value that contains the aggregate presence information for the signed-in user or device.
        /// </summary>
        public WrappedAggregatedPresenceState AggregatedPresenceState { get; }

        /// <summary>
        /// Gets an <see cref="IEnumerable{T}"/> instance that contains <see cref="IWrappedPresenceCategoryWithMetadata"/> instances that specify the state of the user.
        /// </summary>
        /// <value>
        /// An <see cref="IEnumerable{T}"/> instance that contains <see cref="IWrappedPresenceCategoryWithMetadata"/> instances that specify the state of the user.
        /// </value>
        public IEnumerable<IWrappedPresenceCategoryWithMetadata> SelfUsageCategories { get; }

        /// <summary>
        /// Gets a <see cref="WrappedContactCard"/> value that describes contact information for the to be subscriber of this user.
        /// </summary>
        /// <value>
        /// A <see cref="WrappedContactCard"/> value that describes contact information for the to be subscriber of this user.
        /// </value>
        public WrappedContactCard ContactCard { get; }

        /// <summary>
        /// Gets an <see cref="IWrappedPresenceStateCategory"/> value that represents the presence state of an associated endpoint.
        /// </summary>
        public IWrappedPresenceStateCategory MachinePresenceState { get; }

        /// <summary>
        /// Gets an <see cref="WrappedNote"/> value that indicates the out of office note that is associated with the user or device.
        /// </summary>
        public WrappedNote OutOfOfficeNote { get; }

        /// <summary>
        /// Gets an <see cref="WrappedNote"/> value that indicates a personal note that is associated with the user or device.
        /// </summary>
        public WrappedNote PersonalNote { get; }

        /// <summary>
        /// Gets a <see cref="WrappedServices"/> value that specifies the features of Microsoft Skype for Business Online and management client through the Unified Communications Managed API (UCMA) 5.0 Core SDK that are available to the user or device.
        /// </summary>
        public WrappedServices ServiceCapabilities { get; }

        /// <summary>
        /// Gets an <see cref="IEnumerable{T}"/> instance that contains <see cref="IWrappedPresenceCategoryWithMetadata"/> instances that represents all the presence category that requested from the presence source.
        /// </summary>
        /// <value>
        /// An <see cref="IEnumerable{T}"/> instance that contains <see cref="IWrappedPresenceCategoryWithMetadata"/> instances that represents all the presence category that requested from the presence source.
        /// </value>
        public IEnumerable<IWrappedPresenceCategoryWithMetadata> PresenceCategories { get; }

        /// <summary>
        /// Gets an <see cref="IWrappedPresenceStateCategory"/> value that represents the most recently published presence state of the user.
        /// </summary>
        /// <value>
        /// An <see cref="IWrappedPresenceStateCategory"/> value that represents the most recently published presence state of the user.
        /// </value>
        public IWrappedPresenceStateCategory UserPresenceState { get; }
    }
}

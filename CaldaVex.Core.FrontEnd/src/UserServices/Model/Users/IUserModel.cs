namespace CaldaVex.Core.FrontEnd.UserServices.Model.Users
{
    using CaldaVex.Core.Collaboration.Model.Users;
    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.FrontEnd.UserServices.FileTransfer;
    using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users;
    using System;
    using System.Collections.Generic;
    using DeviceType = CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users.DeviceType;
    using PhoneNumber = CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users.PhoneNumber;
    using PhysicalAddress = CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users.PhysicalAddress;
    using PresenceActivity = CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users.PresenceActivity;
    using PresenceState = CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users.PresenceState;

    /// <summary>
    /// Contract of <see cref="UserModel"/>, as its callers use it.
    /// </summary>
    internal interface IUserModel : IDisposable
    {
        /// <summary>
        /// Occurs when properties changes.
        /// </summary>
        event EventHandler<UserPropertiesChangedEventArgs> PropertiesChanged;

        /// <summary>
        /// Gets the id.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Gets the presence.
        /// </summary>
        PresenceState Presence { get; }

        /// <summary>
        /// Gets the company.
        /// </summary>
        string Company { get; }

        /// <summary>
        /// Gets the department.
        /// </summary>
        string Department { get; }

        /// <summary>
        /// Gets the email address.
        /// </summary>
        string EmailAddress { get; }

        /// <summary>
        /// Gets a value indicating whether this is external.
        /// </summary>
        bool IsExternal { get; }

        /// <summary>
        /// Gets the job title.
        /// </summary>
        string JobTitle { get; }

        /// <summary>
        /// Gets the office location.
        /// </summary>
        string OfficeLocation { get; }

        /// <summary>
        /// Gets the personal web url.
        /// </summary>
        string PersonalWebUrl { get; }

        /// <summary>
        /// Gets the physical address.
        /// </summary>
        PhysicalAddress PhysicalAddress { get; }

        /// <summary>
        /// Gets the presence activity.
        /// </summary>
        PresenceActivity PresenceActivity { get; }

        /// <summary>
        /// Gets the personal note.
        /// </summary>
        string PersonalNote { get; }

        /// <summary>
        /// Gets the device type.
        /// </summary>
        DeviceType DeviceType { get; }

        /// <summary>
        /// Gets the last active time.
        /// </summary>
        DateTimeOffset? LastActiveTime { get; }

        /// <summary>
        /// Gets the phone numbers.
        /// </summary>
        IEnumerable<PhoneNumber> PhoneNumbers { get; }

        /// <summary>
        /// Gets the time zone name.
        /// </summary>
        string TimeZoneName { get; }

        /// <summary>
        /// Gets the time zone bias.
        /// </summary>
        TimeSpan? TimeZoneBias { get; }

        /// <summary>
        /// Gets a value indicating whether this is agent.
        /// </summary>
        bool IsAgent { get; }

        /// <summary>
        /// Gets the endpoint location.
        /// </summary>
        string EndpointLocation { get; }

        /// <summary>
        /// Gets the meeting location.
        /// </summary>
        string MeetingLocation { get; }

        /// <summary>
        /// Gets the meeting subject.
        /// </summary>
        string MeetingSubject { get; }

        /// <summary>
        /// Gets the photo url.
        /// </summary>
        string PhotoUrl { get; }

        /// <summary>
        /// Gets the subscription state.
        /// </summary>
        SubscriptionState SubscriptionState { get; }

        /// <summary>
        /// Applies a batch of metadata entries in order and raises PropertiesChanged at most once,
        /// with the flags of every property that really changed. Entries equal to the current value
        /// are skipped and add no flag. If the same property appears twice in one batch, the last
        /// differing value wins and its flag is set once. An empty batch raises nothing.
        /// </summary>
        void Update(IEnumerable<IUserMetadata> userMetadatas);

        /// <summary>
        /// Sets the display name outside the metadata flow and raises a DisplayName-only event. A
        /// later metadata entry with the same name is then ignored as unchanged.
        /// </summary>
        void UpdateDisplayName(string newDisplayName);

        /// <summary>
        /// Same skip-if-equal rule as Update: an unchanged subscription state raises no event.
        /// </summary>
        void UpdateSubscriptionState(SubscriptionState newSubscriptionState);
    }
}

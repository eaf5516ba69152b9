namespace CaldaVex.Core.FrontEnd.UserServices.Model.Users
{
    using System;

    /// <summary>
    /// Flags naming the properties of a user model that changed.
    /// </summary>
    [Flags]
    internal enum UserProperties
    {
        /// <summary>
        /// No property.
        /// </summary>
        None = 0,

        /// <summary>
        /// The display name.
        /// </summary>
        DisplayName = 1 << 0,

        /// <summary>
        /// The presence state.
        /// </summary>
        PresenceState = 1 << 1,

        /// <summary>
        /// The company.
        /// </summary>
        Company = 1 << 2,

        /// <summary>
        /// The department.
        /// </summary>
        Department = 1 << 3,

        /// <summary>
        /// The email address.
        /// </summary>
        EmailAddress = 1 << 4,

        /// <summary>
        /// The is external.
        /// </summary>
        IsExternal = 1 << 5,

        /// <summary>
        /// The job title.
        /// </summary>
        JobTitle = 1 << 6,

        /// <summary>
        /// The office location.
        /// </summary>
        OfficeLocation = 1 << 7,

        /// <summary>
        /// The personal web url.
        /// </summary>
        PersonalWebUrl = 1 << 8,

        /// <summary>
        /// The physical address.
        /// </summary>
        PhysicalAddress = 1 << 9,

        /// <summary>
        /// The presence activity.
        /// </summary>
        PresenceActivity = 1 << 10,

        /// <summary>
        /// The personal note.
        /// </summary>
        PersonalNote = 1 << 11,

        /// <summary>
        /// The device type.
        /// </summary>
        DeviceType = 1 << 12,

        /// <summary>
        /// The last active time.
        /// </summary>
        LastActiveTime = 1 << 13,

        /// <summary>
        /// The phone number.
        /// </summary>
        PhoneNumber = 1 << 14,

        /// <summary>
        /// The time zone name.
        /// </summary>
        TimeZoneName = 1 << 15,

        /// <summary>
        /// The time zone bias.
        /// </summary>
        TimeZoneBias = 1 << 16,

        /// <summary>
        /// The is agent.
        /// </summary>
        IsAgent = 1 << 17,

        /// <summary>
        /// The endpoint location.
        /// </summary>
        EndpointLocation = 1 << 18,

        /// <summary>
        /// The meeting location.
        /// </summary>
        MeetingLocation = 1 << 19,

        /// <summary>
        /// The meeting subject.
        /// </summary>
        MeetingSubject = 1 << 20,

        /// <summary>
        /// The photo url.
        /// </summary>
        PhotoUrl = 1 << 21,

        /// <summary>
        /// The subscription state.
        /// </summary>
        SubscriptionState = 1 << 22,
    }
}

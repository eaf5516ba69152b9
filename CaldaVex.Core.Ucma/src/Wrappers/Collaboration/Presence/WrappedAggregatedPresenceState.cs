using System;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence
{
    /// <summary>
    /// Composite class that describes the contextual information that describes the instantaneous
    /// state of an endpoint or user.
    /// </summary>
    public sealed class WrappedAggregatedPresenceState
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WrappedAggregatedPresenceState"/> class.
        /// </summary>
        /// <param name="availability">Presence information concerning general availabilities.</param>
        /// <param name="deviceType">Visual indicator of the type of device that the current user is using.</param>
        /// <param name="stateType">A <see cref="WrappedPresenceStateType"/> value that specifies the type of state in relation to the contact's calendar.</param>
        /// <param name="startTime">The start time in coordinated universal time (UTC) of the interval for which the state is effective.</param>
        /// <param name="lastActive">The UTC time of the last retrieved activity by the endpoint or user.</param>
        /// <param name="endpointLocation">The endpoint device's physical location.</param>
        /// <param name="meetingLocation">The location at which a meeting will take place.</param>
        /// <param name="meetingSubject">The subject of a meeting.</param>
        /// <param name="isManual">A <see cref="bool"/> that determines if the updated presence state can be overwritten automatically.</param>
        /// <param name="activity">The <see cref="WrappedPresenceActivity"/> value for the current state of the contact.</param>
        /// <param name="timeZoneName">The <see cref="string"/> value of the current timzone of the state.</param>
        /// <param name="timeZoneBias">The <see cref="long"/> value of the current timzone Bias.</param>
        public WrappedAggregatedPresenceState(WrappedPresenceAvailability availability, WrappedDeviceType deviceType, WrappedPresenceStateType stateType, DateTime startTime, DateTime lastActive, string endpointLocation, string meetingLocation, string meetingSubject, bool isManual, WrappedPresenceActivity activity, string timeZoneName, long timeZoneBias)
        {
            // No field of the state is checked, so any reference value here may be null.
            this.Availability = availability;
            this.DeviceType = deviceType;
            this.StateType = stateType;
            // The DateTime values are stored as given and their Kind is not checked or converted,
            // so UTC is assumed but not enforced.
            this.StartTime = startTime;
            this.LastActive = lastActive;
            this.EndpointLocation = endpointLocation;
            this.MeetingLocation = meetingLocation;
            this.MeetingSubject = meetingSubject;
            // Read IsManual by its stated meaning rather than by the parameter comment, which
            // describes the opposite sense of the flag.
            this.IsManual = isManual;
            // Activity is a class, so it may be null when the state carries no activity token.
            this.Activity = activity;
            this.TimeZoneName = timeZoneName;
            // The bias is stored as a raw long with no unit conversion applied.
            this.TimeZoneBias = timeZoneBias;
        }

        /// <summary>
        /// Gets the Presence information concerning general availabilities.
        /// </summary>
        /// <value>
        /// A <see cref="WrappedPresenceAvailability"/> value that specifies the broad availability information.
        /// </value>
        public WrappedPresenceAvailability Availability { get; }

        /// <summary>
        /// Gets the visual indicator of the type of device that the current user is using.
        /// </summary>
        /// <value>
        /// A <see cref="WrappedDeviceType"/> value that specifies the type of device the current user is using.
        /// </value>
        public WrappedDeviceType DeviceType { get; }

        /// <summary>
        /// Gets a <see cref="WrappedPresenceStateType"/> value that specifies the type of state in relation to the contact's calendar.
        /// </summary>
        /// <value>
        /// A <see cref="WrappedPresenceStateType"/> value that specifies the type of state in relation to the contact's calendar.
        /// </value>
        public WrappedPresenceStateType StateType { get; }

        /// <summary>
        /// Gets the start time in coordinated universal time (UTC) of the interval for which the state is effective.
        /// </summary>
        /// <value>
        /// A <see cref="DateTime"/> representing the value of the start time of the interval for which the state is effective.
        /// </value>
        public DateTime StartTime { get; }

        /// <summary>
        /// Gets the UTC time of the last retrieved activity by the endpoint or user.
        /// </summary>
        /// <value>
        /// A <see cref="DateTime"/> representing the UTC time of the last retrieved activity by the endpoint or user.
        /// </value>
        public DateTime LastActive { get; }

        /// <summary>
        /// Gets the endpoint device's physical location.
        /// </summary>
        /// <value>
        /// A <see cref="String"/> indicating the endpoint device's physical location.
        /// </value>
        public string EndpointLocation { get; }

        /// <summary>
        /// Gets the location at which a meeting will take place.
        /// </summary>
        /// <value>
        /// A <see cref="String"/> indicating the location at which a meeting will take place.
        /// </value>
        public string MeetingLocation { get; }

        /// <summary>
        /// Gets the subject of a meeting.
        /// </summary>
        /// <value>
        /// A <see cref="String"/> indicating the subject of a meeting.
        /// </value>
        public string MeetingSubject { get; }

        /// <summary>
        /// Gets a <see cref="bool"/> that determines if the updated presence state can be overwritten automatically.
        /// </summary>
        /// <value>
        /// <para>
        /// A <see cref="bool"/> value that determines if the updated presence state can be overwritten automatically.
        /// </para>
        /// <see langword="true"/> if the presence state can be overwritten automatically; otherwise <see langword="false"/>.
        /// </value>
        public bool IsManual { get; }

        /// <summary>
        /// Gets the <see cref="WrappedPresenceActivity"/> value for the current state of the contact.
        /// </summary>
        /// <value>
        /// A <see cref="WrappedPresenceActivity"/> value for the current state of the contact.
        /// </value>
        public WrappedPresenceActivity Activity { get; }

        /// <summary>
        /// Gets the <see cref="string"/> value of the current timezone of the state.
        /// </summary>
        /// <value>
        /// A <see cref="string"/> value of the current timezone of the state.
        /// </value>
        public string TimeZoneName { get; }

        /// <summary>
        /// Gets the <see cref="long"/> value of the current <see cref="WrappedPresenceActivity">Activity</see> timezone's time Bias.
        /// </summary>
        /// <value>
        /// A <see cref="long"/> of the current Activity timezone's time Bias.
        /// </value>
        public long TimeZoneBias { get; }
    }
}

/*
 * Declares a read-only presence state: availability, device and state type, start and last-active
 * times, endpoint and meeting location, meeting subject, and an IsManual flag.
 */
using System;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence
{
    public interface IWrappedPresenceStateCategory
    {
        WrappedPresenceAvailability Availability { get; }
        WrappedDeviceType DeviceType { get; }
        WrappedPresenceStateType StateType { get; }
        DateTime StartTime { get; }
        DateTime LastActive { get; }
        string EndpointLocation { get; }
        string MeetingLocation { get; }
        string MeetingSubject { get; }
        bool IsManual { get; }
    }
}

/*
 * Snapshot of a UCMA presence state. The constructor rejects a null state, converts availability,
 * device type and state type to their wrapped forms, and copies the remaining values as they are.
 */
using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Infrastructure.Ucma50.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;
using Microsoft.Rtc.Collaboration.Presence;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.Presence
{
    internal sealed class WrappedPresenceStateCategory : IWrappedPresenceStateCategory
    {
        internal WrappedPresenceStateCategory(PresenceState presenceState)
        {
            AssertionHelper.NotNull(presenceState, "presenceState");

            // Every value is read once here, so later changes to the source presence state do not
            // show up in this object.
            Availability = UcmaToWrappedTypeConverter.ToWrapped(presenceState.Availability);
            DeviceType = UcmaToWrappedTypeConverter.ToWrapped(presenceState.DeviceType);
            StateType = UcmaToWrappedTypeConverter.ToWrapped(presenceState.StateType);
            StartTime = presenceState.StartTime;
            LastActive = presenceState.LastActive;
            EndpointLocation = presenceState.EndpointLocation;
            MeetingLocation = presenceState.MeetingLocation;
            MeetingSubject = presenceState.MeetingSubject;
            IsManual = presenceState.IsManual;
        }

        /// <summary>
        /// The setters are private, so outside code cannot change the values after construction.
        /// </summary>
        public WrappedPresenceAvailability Availability { get; private set; }
        public WrappedDeviceType DeviceType { get; private set; }
        public WrappedPresenceStateType StateType { get; private set; }
        public DateTime StartTime { get; private set; }
        public DateTime LastActive { get; private set; }
        public string EndpointLocation { get; private set; }
        public string MeetingLocation { get; private set; }
        public string MeetingSubject { get; private set; }
        public bool IsManual { get; private set; }
    }
}

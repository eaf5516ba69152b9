/*
 * Extension methods that translate the model's presence states and device types into their wrapped
 * counterparts, throwing ArgumentException for any value that has no mapping.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Utilities
{
    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Collaboration.Model.Users;
    using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;
    using System;

    static class ModelToWrappedTypeConverter
    {
        /// <summary>
        /// Each of the ten named presence states maps to the wrapped value with the same name. Any
        /// other value, such as an integer cast to PresenceState that matches none of the checks,
        /// throws ArgumentException with that value in the message. A PresenceState member added
        /// later also throws until it gets its own branch here.
        /// </summary>
        public static WrappedPresenceState ToWrappedPresenceState(this PresenceState presenceState)
        {
            return presenceState == PresenceState.Available
                ? WrappedPresenceState.Available
                : presenceState == PresenceState.AvailableIdle
                    ? WrappedPresenceState.AvailableIdle
                    : presenceState == PresenceState.Away
                        ? WrappedPresenceState.Away
                        : presenceState == PresenceState.BeRightBack
                            ? WrappedPresenceState.BeRightBack
                            : presenceState == PresenceState.Busy
                                ? WrappedPresenceState.Busy
                                : presenceState == PresenceState.BusyIdle
                                    ? WrappedPresenceState.BusyIdle
                                    : presenceState == PresenceState.DoNotDisturb
                                        ? WrappedPresenceState.DoNotDisturb
                                        : presenceState == PresenceState.Offline
                                            ? WrappedPresenceState.Offline
                                            : presenceState == PresenceState.Inactive
                                                ? WrappedPresenceState.Inactive
                                                : presenceState == PresenceState.Unknown
                                                    ? WrappedPresenceState.Unknown
                                                    : throw new ArgumentException(
                                                        string.Format(
                                                            "Cannot convert unrecognized presence state '{0}'.",
                                                            presenceState));
        }

        /// <summary>
        /// Local becomes Computer, while Mobile and Web keep their names. Any other value throws
        /// ArgumentException, so only these three device types convert.
        /// </summary>
        public static WrappedDeviceType ToWrappedDeviceType(this ClientDeviceType clientDeviceType)
        {
            return clientDeviceType == ClientDeviceType.Local
                ? WrappedDeviceType.Computer
                : clientDeviceType == ClientDeviceType.Mobile
                    ? WrappedDeviceType.Mobile
                    : clientDeviceType == ClientDeviceType.Web
                        ? WrappedDeviceType.Web
                        : throw new ArgumentException(
                            string.Format(
                                "Cannot convert unrecognized device type '{0}'.",
                                clientDeviceType));
        }
    }
}

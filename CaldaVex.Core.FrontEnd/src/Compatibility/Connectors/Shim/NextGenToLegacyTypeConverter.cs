/*
 * Converts Collaboration Core presence states and chat types into the FrontEnd compatibility
 * model's enums. Each conversion is a switch that maps every named member to the legacy member of
 * the same name, and throws ArgumentException for any value that has no case. GetPresence builds
 * on the presence conversion: it pairs the legacy state with a description string made from the
 * original state's name.
 */
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.FrontEnd.Compatibility.Model;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts;
using System;

namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors.Shim
{
    /// <summary>
    /// This class implements static methods that can be used to convert labels and attribute values
    /// amongst the type systems used by Collaboration Core and Collaboration Client (FrontEnd).
    /// </summary>
    internal static class NextGenToLegacyTypeConverter
    {
        /// <summary>
        /// The {0} slot is filled with the Collaboration Core enum value, not the legacy one, so
        /// Busy yields "presenceBusy".
        /// </summary>
        private const string PresenceDescriptionTemplate = @"presence{0}";

        /// <summary>
        /// Extension method. It covers all nine named presence states, so only values outside that
        /// set reach the default branch.
        /// </summary>
        public static CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts.PresenceState ToLegacyPresenceState(this CaldaVex.Core.Collaboration.Model.Users.PresenceState presenceState)
        {
            switch(presenceState)
            {
                case CaldaVex.Core.Collaboration.Model.Users.PresenceState.Available:
                    return CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts.PresenceState.Available;
                case CaldaVex.Core.Collaboration.Model.Users.PresenceState.AvailableIdle:
                    return CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts.PresenceState.AvailableIdle;
                case CaldaVex.Core.Collaboration.Model.Users.PresenceState.Away:
                    return CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts.PresenceState.Away;
                case CaldaVex.Core.Collaboration.Model.Users.PresenceState.BeRightBack:
                    return CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts.PresenceState.BeRightBack;
                case CaldaVex.Core.Collaboration.Model.Users.PresenceState.Busy:
                    return CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts.PresenceState.Busy;
                case CaldaVex.Core.Collaboration.Model.Users.PresenceState.BusyIdle:
                    return CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts.PresenceState.BusyIdle;
                case CaldaVex.Core.Collaboration.Model.Users.PresenceState.DoNotDisturb:
                    return CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts.PresenceState.DoNotDisturb;
                case CaldaVex.Core.Collaboration.Model.Users.PresenceState.Offline:
                    return CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts.PresenceState.Offline;
                case CaldaVex.Core.Collaboration.Model.Users.PresenceState.Unknown:
                    return CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts.PresenceState.Unknown;
                // Reached by any value without a case, for example an integer cast to the enum.
                // The exception names the parameter "presenceState".
                default:
                    throw new ArgumentException(string.Format(
                        "Cannot convert unknown presence state '{0}'.",
                        presenceState), "presenceState");
            }
        }

        /// <summary>
        /// The legacy state is converted first, so an unmapped state throws before any description
        /// string is formatted.
        /// </summary>
        public static PresenceStateDescriptionPair GetPresence(CaldaVex.Core.Collaboration.Model.Users.PresenceState presenceState)
        {
            // String.Format renders the enum through ToString, which gives the member name for
            // defined values.
            return new PresenceStateDescriptionPair(ToLegacyPresenceState(presenceState), string.Format(NextGenToLegacyTypeConverter.PresenceDescriptionTemplate, presenceState));
        }

        /// <summary>
        /// Each chat type maps to the legacy chat type of the same name: Group, Private and
        /// Multiparty.
        /// </summary>
        public static CaldaVex.Core.FrontEnd.Compatibility.Model.ChatType ToLegacyChatType(this CaldaVex.Core.Collaboration.Model.ChatType chatType)
        {
            // Each case returns the same-named legacy member. There is no fallback, so the legacy
            // enum must keep all three names.
            switch(chatType)
            {
                case CaldaVex.Core.Collaboration.Model.ChatType.Group:
                    return CaldaVex.Core.FrontEnd.Compatibility.Model.ChatType.Group;
                case CaldaVex.Core.Collaboration.Model.ChatType.Private:
                    return CaldaVex.Core.FrontEnd.Compatibility.Model.ChatType.Private;
                case CaldaVex.Core.Collaboration.Model.ChatType.Multiparty:
                    return CaldaVex.Core.FrontEnd.Compatibility.Model.ChatType.Multiparty;
                // Unlike the presence conversion, this exception carries only a message and no
                // parameter name.
                default:
                    throw new ArgumentException(string.Format(
                        "Cannot convert unknown chat type '{0}'.",
                        chatType));
            }
        }
    }
}

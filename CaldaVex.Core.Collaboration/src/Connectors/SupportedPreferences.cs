using System;

namespace CaldaVex.Core.Collaboration.Connectors
{
    /// <summary>
    ///     Defines the set of supported preferences (in form of enum flags).
    /// </summary>
    [Flags]
    public enum SupportedPreferences
    {
        /// <summary>
        ///     No preferences.
        /// </summary>
        None = 0,

        /// <summary>
        ///     Invitation preferences.
        /// </summary>
        Invitations = 0x0001,

        /// <summary>
        ///     Filter preferences.
        /// </summary>
        Filters = 0x0002,

        /// <summary>
        ///     Contact preferences.
        /// </summary>
        Contacts = 0x0004,

        /// <summary>
        ///     Group preferences.
        /// </summary>
        Groups = 0x0008
    }
}

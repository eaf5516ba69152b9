using System;

namespace CaldaVex.Core.Collaboration.Connectors
{
    /// <summary>
    ///     Defines the set of supported filter criteria (in form of enum flags).
    /// </summary>
    [Flags]
    public enum SupportedFilterCriteria
    {
        /// <summary>
        ///     No criteria.
        /// </summary>
        None = 0,

        /// <summary>
        ///     Any chat.
        /// </summary>
        ChatsAny = 0x0001,

        /// <summary>
        ///     Group chats.
        /// </summary>
        ChatsGroup = 0x0002,

        /// <summary>
        ///     Private chats.
        /// </summary>
        ChatsPrivate = 0x0004,

        /// <summary>
        ///     Specific chats.
        /// </summary>
        ChatsSpecific = 0x0008,

        /// <summary>
        ///     Enabled state.
        /// </summary>
        Enabled = 0x0010,

        /// <summary>
        ///     Expert mode.
        /// </summary>
        Expert = 0x0020,

        /// <summary>
        ///     Mark as read.
        /// </summary>
        MarkAsRead = 0x0040,

        /// <summary>
        ///     Any sender.
        /// </summary>
        SendersAny = 0x0080,

        /// <summary>
        ///     The local user as sender.
        /// </summary>
        SendersMe = 0x0100,

        /// <summary>
        ///     Senders other than the local user.
        /// </summary>
        SendersNotMe = 0x0200,

        /// <summary>
        ///     Specific senders.
        /// </summary>
        SendersSpecific = 0x0400,

        /// <summary>
        ///     Specific senders matching whole names.
        /// </summary>
        SendersSpecificMatchesWhole = 0x0800,

        /// <summary>
        ///     All text terms.
        /// </summary>
        TextAll = 0x1000,

        /// <summary>
        ///     Case sensitive text.
        /// </summary>
        TextCase = 0x2000,

        /// <summary>
        ///     Regular expression text.
        /// </summary>
        TextRegex = 0x4000,

        /// <summary>
        ///     Whole word text.
        /// </summary>
        TextWhole = 0x8000,

        /// <summary>
        ///     Optional text.
        /// </summary>
        TextOptional = 0x10000
    }
}

using System;

namespace CaldaVex.Core.Collaboration.Connectors
{
    /// <summary>
    ///     Defines the set of supported chat modalities (in form of enum flags).
    /// </summary>
    [Flags]
    public enum SupportedChatModalities
    {
        /// <summary>
        ///     No modalities.
        /// </summary>
        None = 0,

        /// <summary>
        ///     The message modality.
        /// </summary>
        Message = 0x0001,

        /// <summary>
        ///     The audio modality.
        /// </summary>
        Audio = 0x0002
    }
}

using System;

namespace CaldaVex.Core.Collaboration.Connectors
{
    /// <summary>
    ///     Defines a set of modalities (in form of enum flags) that user can configure.
    /// </summary>
    [Flags]
    public enum UserConfigurableModalities
    {
        /// <summary>
        ///     No user configurable modalities.
        /// </summary>
        /// <remarks>
        ///     This value must have 0 as a value.
        /// </remarks>
        None = 0,

        /// <summary>
        /// The instant messaging modality.
        /// </summary>
        InstantMessaging = 0x0001,

        /// <summary>
        /// The group chat modality.
        /// </summary>
        GroupChat = 0x0002
    }
}

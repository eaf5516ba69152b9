using System;

namespace CaldaVex.Core.Collaboration.Connectors
{
    /// <summary>
    ///     Defines the set of supported modalities (in form of enum flags).
    /// </summary>
    [Flags]
    public enum SupportedModalities
    {
        /// <summary>
        ///     No modalities.
        /// </summary>
        None = 0,

        /// <summary>
        ///     The instant messaging modality.
        /// </summary>
        InstantMessaging = 0x0001,

        /// <summary>
        ///     The group chat modality.
        /// </summary>
        GroupChat = 0x0002,

        /// <summary>
        ///     The multiparty chat modality.
        /// </summary>
        Multiparty = 0x0004,

        /// <summary>
        ///     The private audio modality.
        /// </summary>
        PrivateAudio = 0x0008,

        /// <summary>
        ///     The private file transfer modality.
        /// </summary>
        PrivateFileTransfer = 0x0010,

        /// <summary>
        ///     The multiparty audio modality.
        /// </summary>
        MultipartyAudio = 0x0020
    }
}

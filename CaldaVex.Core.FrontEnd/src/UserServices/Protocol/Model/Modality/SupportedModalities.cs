using System;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Modality
{
    /// <summary>
    ///  A structure defining supported modalities within a session.
    /// </summary>
    [Flags]
    public enum SupportedModalities
    {
        /// <summary>
        /// Flags combine with bitwise OR, so audio and messaging together give 1 | 4 = 5. None (0)
        /// means no modalities.
        /// </summary>
        None = 0,
        InstantMessaging = 1,
        GroupChat = 1 << 1,
        PrivateAudio = 1 << 2,
        PrivateFileTransfer = 1 << 3,
        MultipartyAudio = 1 << 4
    }
}

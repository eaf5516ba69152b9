using System;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Modality
{
    /// <summary>
    ///  A structure defining client configurable modalities within a session.
    /// </summary>
    [Flags]
    public enum ClientConfigurableModalities
    {
        /// <summary>
        /// Bits match SupportedModalities, so PrivateAudio is 4 and MultipartyAudio is 16. This
        /// keeps casts between the two enums consistent.
        /// </summary>
        None = 0,
        PrivateAudio = 1 << 2,
        MultipartyAudio = 1 << 4
    }
}

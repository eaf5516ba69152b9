using System;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Modality
{
    /// <summary>
    ///  A structure defining user configurable modalities within a session.
    /// </summary>
    [Flags]
    public enum UserConfigurableModalities
    {
        /// <summary>
        /// Bits match SupportedModalities, with messaging 1 and group chat 2, so keep the values
        /// aligned.
        /// </summary>
        None = 0,
        InstantMessaging = 1,
        GroupChat = 1 << 1,
    }
}

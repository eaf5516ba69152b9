using System;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Multiparty
{
    /// <summary>
    ///  A structure defining supported modalities of a multiparty chat.
    /// </summary>
    [Flags]
    public enum SupportedChatModalities
    {
        /// <summary>
        /// Flags; a chat supporting both messaging and audio has the value 3. This is separate from
        /// SupportedModalities.
        /// </summary>
        None = 0,
        Message = 1,
        Audio = 1 << 1
    }
}

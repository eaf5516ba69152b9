using CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChats;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Multiparty;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.MultipartyChats
{
    /// <summary>
    /// Converts between multiparty chat update types and client updates, and detects moves into or
    /// out of the Joined state.
    /// </summary>
    internal interface IMultipartyChatDeltaUtilities
    {
        /// <summary>
        /// Create an <see cref="AbstractMultipartyChatUpdate"/> from the provided Multiparty Chat Model.
        /// </summary>
        /// <param name="updateType">The delta update type</param>
        /// <param name="multipartyChatModel">THe Multiparty Chat Model contain the Multiparty Chat Data to be sent to the client</param>
        /// <returns>The processed Multiparty Chat <see cref="AbstractMultipartyChatUpdate"/></returns>
        AbstractMultipartyChatUpdate CreateSendableMultipartyUpdate(MultipartyChatUpdateType updateType, IMultipartyChatModel multipartyChatModel);

        /// <summary>
        /// Inverse of CreateSendableMultipartyUpdate, used when reverting updates.
        /// </summary>
        MultipartyChatUpdateType GetUpdateTypeFromUpdate(AbstractMultipartyChatUpdate update);

        /// <summary>
        /// Verify if a multiparty chat has changed its state from not Joined to Joined or from Joined to not Joined.
        /// </summary>
        /// <param name="previousMultipartyChatState"> The state that the multiparty chat was previously in</param>
        /// <param name="newMultipartyChatState"> The state that the multiparty chat is currently in</param>
        /// <returns>True if the multiparty chat <see cref="MultipartyChatModelState"/> has changed from passive to non-passive and vice versa.</returns>
        bool IsMultipartyChatStateChanged(MultipartyChatModelState previousMultipartyChatState, MultipartyChatModelState newMultipartyChatState);
    }
}

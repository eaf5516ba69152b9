using CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChats;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.MultipartyChats
{
    /// <summary>
    /// Builds one delta per multiparty chat model; the caller disposes it.
    /// </summary>
    internal interface IMultipartyChatDeltaFactory
    {
        /// <summary>
        /// Create an <see cref="IMultipartyChatDelta"/> from an <see cref="IMultipartyChatModel"/>.
        /// </summary>
        /// <param name="multipartyChatModel">
        /// The <see cref="IMultipartyChatModel"/> to create the delta from.
        /// </param>
        /// <returns>
        /// An instance of an <see cref="IMultipartyChatDelta"/>.
        /// </returns>
        IMultipartyChatDelta CreateMultipartyChatDelta(IMultipartyChatModel multipartyChatModel);
    }
}

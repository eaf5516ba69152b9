/*
 * Creates one MultipartyChatDelta per multiparty chat model after checking that the model is
 * non-null.
 */
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChats;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.MultipartyChats
{
    /// <summary>
    /// Implementation of <see cref="IMultipartyChatDeltaFactory"/>.
    /// </summary>
    internal sealed class MultipartyChatDeltaFactory : IMultipartyChatDeltaFactory
    {
        /// <summary>
        /// MultipartyChatDeltaUtilities has no fields, so this single static instance is shared by
        /// every delta the factory creates.
        /// </summary>
        private static readonly IMultipartyChatDeltaUtilities MultipartyDeltaUtilities = new MultipartyChatDeltaUtilities();

        #region Implementation of the IMultipartyChatDeltaFactory

        /// <see cref="IMultipartyChatDeltaFactory.CreateMultipartyChatDelta"/>
        public IMultipartyChatDelta CreateMultipartyChatDelta(IMultipartyChatModel multipartyChatModel)
        {
            AssertionHelper.NotNull(multipartyChatModel, "multipartyChatModel");
            // The new delta subscribes to the model's events at once, so callers have to dispose
            // it.
            return new MultipartyChatDelta(multipartyChatModel, MultipartyDeltaUtilities);
        }

        #endregion
    }
}

using CaldaVex.Core.FrontEnd.UserServices.Model;
using System.Collections.Generic;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Observation
{
    /// <summary>
    /// Produces push responses grouped into bundles for delivery to the relevant clients. Flushing
    /// consumes pending changes, in the same way as the persistent generator.
    /// </summary>
    internal interface IPushResponseGenerator
    {
        /// <summary>
        /// Generates push responses pertaining to <see cref="IGroupModel">GroupModel</see> unread count.
        /// </summary>
        /// <returns>
        /// An enumeration of <see cref="PushResponseBundle">PushResponseBundles</see> that specify the
        /// unread count for specific <see cref="IGroupModel">GroupModels</see> so that they can
        /// be pushed out to the relevant clients.
        /// </returns>
        IEnumerable<PushResponseBundle> FlushGroupUnreadCountResponses();

        /// <summary>
        /// <para>
        /// Generates push responses pertaining to Private Chat for the specified chat ID.
        /// </para>
        /// </summary>
        /// <param name="chatId">
        /// The chat ID of the Private Chat for which to generate responses.
        /// </param>
        /// <returns>
        /// <para>
        /// An enumeration of <see cref="PushResponseBundle">PushResponseBundles</see> that specify the unread count for
        /// a specific Private Chats so that they can be pushed out to the relevant clients.
        /// </para>
        /// </returns>
        IEnumerable<PushResponseBundle> FlushPrivateChatStateUpdateResponses(string chatId);

        /// <summary>
        /// <para>
        /// Generates push responses pertaining to Multiparty Chat for the specified chat ID.
        /// </para>
        /// </summary>
        /// <param name="chatId">
        /// The chat ID of the Multiparty Chat for which to generate responses.
        /// </param>
        /// <returns>
        /// <para>
        /// An enumeration of <see cref="PushResponseBundle">PushResponseBundles</see> that specify a
        /// specific Multiparty Chat so that they can be pushed out to the relevant clients.
        /// </para>
        /// </returns>
        IEnumerable<PushResponseBundle> FlushMultipartyChatStateUpdateResponses(string chatId);

        /// <summary>
        /// Generates push response for global and conversation specific pertaining to unread count and unread since last read message count.
        /// Response wont be generated if there are no changes
        /// </summary>
        /// <returns>
        /// <para>
        /// An enumeration of <see cref="PushResponseBundle">PushResponseBundles</see> that specify the unread count for
        /// the specific conversation and the accounts global count.
        /// </para>
        /// </returns>
        IEnumerable<PushResponseBundle> FlushUnreadCountResponses(string chatId);
    }
}

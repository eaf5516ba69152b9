using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription
{
    /// <summary>
    /// Represents a subscription to hashtags.
    /// </summary>
    internal sealed class HashtagsSubscription : AbstractHashtagsSubscription
    {
        #region Properties

        /// <summary>
        /// Gets the in-session chats with hashtags subscribed to by this subscription.
        /// </summary>
        protected override IEnumerable<string> SubscribedChatIds { get; }
        #endregion

        #region Public Methods

        /// <summary>
        /// Determines whether the specified System.Object is equal to the current System.Object.
        /// </summary>
        /// <param name="other">
        /// The object to compare with the current object.
        /// </param>
        public override bool Equals(ISubscription other)
        {
            HashtagsSubscription hashtagsSubscription = other as HashtagsSubscription;
            return hashtagsSubscription != null && hashtagsSubscription.SubscribedChatIds.SequenceEqual(SubscribedChatIds, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns a human-readable description of the <see cref="HashtagsSubscription"/> instance.
        /// </summary>
        /// <returns>
        /// A human-readable description of the <see cref="HashtagsSubscription"/> instance.
        /// </returns>
        public override string ToString()
        {
            return string.Format("[Hashtags Subscription: Chat ID='{0}')]", SubscribedChatIds.First());
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="HashtagsSubscription"/> class.
        /// </summary>
        /// <param name="chatId">
        /// The ID of the in-session chat containing messages for which this subscription to receive hashtags
        /// </param>
        /// <param name="conversationMessagesModelCollection">
        /// The model which produces the chat messages from which hashtags are derived for this subscription.
        /// </param>
        /// <param name="responseGenerator">
        /// The response generator to use to create new responses.
        /// </param>
        public HashtagsSubscription(string chatId, IConversationMessagesModelCollection conversationMessagesModelCollection, IPersistentResponseGenerator responseGenerator) : base(conversationMessagesModelCollection, responseGenerator)
        {
            AssertionHelper.NotNull(chatId, "chatId");
            SubscribedChatIds = chatId.ToEnumerable();
        }
        #endregion
    }
}

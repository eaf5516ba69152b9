using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Device;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription
{
    /// <summary>
    /// Abstract implementation of <see cref="ISubscription"/> that accounts for
    /// clients who just want composing conversation states.
    /// </summary>
    internal abstract class AbstractComposingStatesSubscription : AbstractBaseSubscription
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of <see cref="AbstractComposingStatesSubscription"/>.
        /// </summary>
        /// <param name="responseGenerator">
        /// Instance of <see cref="IPersistentResponseGenerator"/> to use generating responses.
        /// </param>
        protected AbstractComposingStatesSubscription(IPersistentResponseGenerator responseGenerator)
            : base(responseGenerator)
        { }

        #endregion // Constructors

        #region ISubscription Members

        /// <summary>
        /// Abstract property to access information about the subscribed conversations.
        /// </summary>
        protected abstract IEnumerable<string> SubscribedConversationIds
        {
            get;
        }
        
        /// <summary>
        /// Gets the collection of current <see cref="IPersistentResponse"/> for changes to conversation composing states
        /// since the last time method was called.
        /// </summary>
        /// <param name="conversationId">Id of conversation with updated composing state.</param>
        /// <returns>Collection of responses for changes since last call.</returns>
        public sealed override IEnumerable<IPersistentResponse> FlushConversationComposingStateUpdateResponses(string conversationId)
        {
            // Empty ids are rejected here, before the subscription check, rather than simply being
            // filtered out.
            AssertionHelper.NotNullOrEmpty(conversationId, "conversationId");

            // Ids are matched case-insensitively, so "ABC" and "abc" name the same subscribed
            // conversation.
            if (!this.SubscribedConversationIds.Any(id => id.Equals(conversationId, StringComparison.OrdinalIgnoreCase)))
            {
                return Enumerable.Empty<IPersistentResponse>();
            }

            return this.ResponseGenerator.FlushConversationComposingStateUpdateResponses(conversationId);
        }

        /// <summary>
        /// Gets the collection of current <see cref="IPersistentResponse"/> for changes to conversations
        /// since the last time method was called, suitable for initial synchronization.
        /// </summary>
        /// <returns>Collection of responses for changes since last call.</returns>
        public sealed override IEnumerable<IPersistentResponse> FlushSynchronizationResponses()
        {
            // Each subscribed id is flushed once, and Distinct drops a response returned for more
            // than one id, for example when the same conversation is listed under two different
            // casings.
            return this.SubscribedConversationIds.SelectMany(this.ResponseGenerator.FlushConversationComposingStateUpdateResponses).Distinct();
        }

        /// <summary>
        /// Compares the current instance against another <see cref="ISubscription"/> instance for equality.
        /// </summary>
        /// <param name="other">The instance to compare against.</param>
        /// <returns>
        /// True if the instances are considered to be equal, false if they are not
        /// considered to be equal.
        /// </returns>
        public abstract override bool Equals(ISubscription other);

        #endregion // ISubscription Members
    }
}

/*
 * Read-only wrapper over a conversation participant. Its properties read through to the
 * participant on every access, and endpoint lookup converts each library endpoint to its wrapped
 * form.
 */
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using Microsoft.Rtc.Collaboration;
using CaldaVex.Core.Infrastructure.Ucma50.Utilities;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration
{
    internal sealed class WrappedConversationParticipant : IWrappedConversationParticipant
    {
        private readonly ConversationParticipant conversationParticipant;

        public WrappedConversationParticipant(ConversationParticipant conversationParticipant)
        {
            AssertionHelper.NotNull(conversationParticipant, "conversationParticipant");
            this.conversationParticipant = conversationParticipant;
        }

        public string Uri => this.conversationParticipant.Uri;
        public string DisplayName => this.conversationParticipant.DisplayName;
        /// <summary>
        /// Not cached; each read calls GetActiveMediaTypes again.
        /// </summary>
        public IEnumerable<string> ActiveMediaTypes => this.conversationParticipant.GetActiveMediaTypes();

        public IEnumerable<IWrappedParticipantEndpoint> GetParticipantEndpoints()
        {
            // ToList materializes the wrapped endpoints at call time, so enumerating the result
            // later does not query the participant again.
            return this.conversationParticipant.GetEndpoints().Select(p => p.ToWrapped()).ToList();
        }
    }
}

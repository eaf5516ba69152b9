/*
 * Persistent response that holds a chat ID, a search term and a list of SendableMention results.
 * The constructor requires all three to be non-null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses
{
	[Serializable]
	[DataContract(Namespace = DataContractNamespace.Response)]
	public sealed class MentionsSearchResponse : IPersistentResponse
	{
		#region Properties
		[DataMember]
		public string ChatId { get; }
		[DataMember]
		public string SearchTerm { get; }
		[DataMember]
		public IEnumerable<SendableMention> Mentions { get; }
		#endregion

		#region Constructors
		public MentionsSearchResponse(string chatId, string term, IEnumerable<SendableMention> mentions)
		{
			AssertionHelper.NotNull(chatId, "chatId");
			AssertionHelper.NotNull(term, "term");
			// An empty mentions list passes, since only null is checked. The term parameter ends
			// up in SearchTerm.
			AssertionHelper.NotNull(mentions, "mentions");

			ChatId = chatId;
			SearchTerm = term;
			Mentions = mentions;
		}
		#endregion
	}
}

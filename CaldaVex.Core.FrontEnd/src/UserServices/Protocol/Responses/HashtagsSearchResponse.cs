/*
 * Persistent response that holds a chat ID, a search term and a list of hashtags. The constructor
 * requires all three to be non-null before storing them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses
{
	[Serializable]
	[DataContract(Namespace = DataContractNamespace.Response)]
	public sealed class HashtagsSearchResponse : IPersistentResponse
	{
		#region Properties
		[DataMember]
		public string ChatId { get; }
		[DataMember]
		public string SearchTerm { get; }
		[DataMember]
		public IEnumerable<string> Hashtags { get; }
		#endregion

		#region Constructors
		public HashtagsSearchResponse(string chatId, string term, IEnumerable<string> hashtags)
		{
			AssertionHelper.NotNull(chatId, "chatId");
			AssertionHelper.NotNull(term, "term");
			AssertionHelper.NotNull(hashtags, "hashtags");

			ChatId = chatId;
			// The parameter term is stored as SearchTerm, which is the serialized name. An empty
			// hashtag list passes, since only null is checked.
			SearchTerm = term;
			Hashtags = hashtags;
		}
		#endregion
	}
}

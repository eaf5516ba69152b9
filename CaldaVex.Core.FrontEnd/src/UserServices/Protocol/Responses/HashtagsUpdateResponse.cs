/*
 * Persistent response that pairs a chat ID with a HashtagsUpdate. Both are checked with
 * AssertionHelper.NotNull before being stored in get-only properties.
 */
using System;
using System.Runtime.Serialization;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses
{
	[Serializable]
	[DataContract(Namespace = DataContractNamespace.Response)]
	public sealed class HashtagsUpdateResponse : IPersistentResponse
	{
		#region Properties
		[DataMember]
		public string ChatId { get; }
		[DataMember]
		public HashtagsUpdate HashtagsUpdate { get; }
		#endregion

		#region Constructors
		public HashtagsUpdateResponse(string chatId, HashtagsUpdate hashTagsUpdate)
		{
			AssertionHelper.NotNull(chatId, "chatId");
			// The name string given to the check matches the parameter's spelling, hashTagsUpdate.
			AssertionHelper.NotNull(hashTagsUpdate, "hashTagsUpdate");

			ChatId = chatId;
			// The serialized member is named HashtagsUpdate, after the property.
			HashtagsUpdate = hashTagsUpdate;
		}
		#endregion
	}
}

/*
 * Persistent response that pairs a multiparty chat ID with a participants update. The ID must be
 * non-null and non-empty, and the update must be non-null.
 */
using System;
using System.Runtime.Serialization;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Multiparty;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses
{
	[Serializable]
	[DataContract(Namespace = DataContractNamespace.Response)]
	public sealed class MultipartyChatParticipantsUpdateResponse : IPersistentResponse
	{
		#region Properties
		[DataMember]
		public string MultipartyChatId { get; }

		[DataMember]
		public MultipartyChatParticipantsUpdate MultipartyChatParticipantsUpdate { get; }
		#endregion

		#region Constructors
		public MultipartyChatParticipantsUpdateResponse(string multipartyChatId, MultipartyChatParticipantsUpdate multipartyChatParticipantsUpdate)
		{
			// The ID is checked more strictly than the update: with NotNullOrEmpty rather than
			// NotNull, so an empty string fails this check.
			AssertionHelper.NotNullOrEmpty(multipartyChatId, "multipartyChatId");
			AssertionHelper.NotNull(multipartyChatParticipantsUpdate, "multipartyChatParticipantsUpdate");

			MultipartyChatId = multipartyChatId;
			MultipartyChatParticipantsUpdate = multipartyChatParticipantsUpdate;
		}
		#endregion
	}
}

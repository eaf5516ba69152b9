/*
 * Holds a private chat ID, a multiparty chat ID, a subject and a list of user IDs for one client
 * request. The constructor only stores them, with no checks and no ToString override.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests
{
	[Serializable]
	[DataContract(Namespace = DataContractNamespace.Request)]
	public sealed class EscalateMultipartyChatRequest : BaseClientRequest
	{
		#region Properties
		[DataMember]
		public string PrivateChatId { get; }
		[DataMember]
		public string MultipartyChatId { get; }
		[DataMember]
		public string Subject { get; }
		/// <summary>
		/// DataMember has no explicit Name, so the serialized member name is the property name
		/// UsersIds. Renaming the property changes the wire format.
		/// </summary>
		[DataMember]
		public IEnumerable<string> UsersIds { get; }
		#endregion

		#region Constructors
		public EscalateMultipartyChatRequest(int incomingRequestId, string privateChatId, string multipartyChatId, string subject, IEnumerable<string> usersIds) : base(incomingRequestId)
		{
			PrivateChatId = privateChatId;
			MultipartyChatId = multipartyChatId;
			Subject = subject;
			UsersIds = usersIds;
		}
		#endregion
	}
}

/*
 * Persistent response that pairs a search ID with a sequence of messages. Both properties have
 * public setters, and the constructor stores them unchecked.
 */
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses
{
	[DataContract(Namespace = DataContractNamespace.Response)]
	public sealed class HistorySearchResponse : IPersistentResponse
	{
		#region Properties
		[DataMember]
		public string SearchId { get; set; }
		[DataMember]
		public IEnumerable<Message> Messages { get; set; }
		#endregion

		#region Constructors

		/// <summary>
		/// No parameterless constructor is declared, so this two-argument form is the only way to
		/// create the object in code.
		/// </summary>
		public HistorySearchResponse(string searchId, IEnumerable<Message> messages)
		{
			SearchId = searchId;
			Messages = messages;
		}
		#endregion
	}
}

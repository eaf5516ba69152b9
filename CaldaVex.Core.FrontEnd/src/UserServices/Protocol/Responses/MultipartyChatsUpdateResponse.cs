/*
 * Persistent response that maps multiparty chat IDs to sequences of chat updates. The dictionary
 * itself must be non-null, but its keys and values are not checked.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Multiparty;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses
{
	[Serializable]
	[DataContract(Namespace = DataContractNamespace.Response)]
	public sealed class MultipartyChatsUpdateResponse : IPersistentResponse
	{
		#region Properties
		[DataMember]
		public IDictionary<string, IEnumerable<AbstractMultipartyChatUpdate>> MultipartyChatUpdates { get; }
		#endregion

		#region Constructors
		public MultipartyChatsUpdateResponse(IDictionary<string, IEnumerable<AbstractMultipartyChatUpdate>> multipartyChatUpdates)
		{
			AssertionHelper.NotNull(multipartyChatUpdates, "multipartyChatUpdates");

			// The dictionary is stored by reference without a copy, and an empty dictionary passes
			// the check.
			MultipartyChatUpdates = multipartyChatUpdates;
		}
		#endregion
	}
}

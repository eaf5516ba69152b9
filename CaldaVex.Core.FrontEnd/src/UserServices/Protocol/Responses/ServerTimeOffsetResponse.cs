/*
 * Persistent response that carries one long Offset value. Only the constructor sets it, because
 * the property is get-only.
 */
using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses
{
	[Serializable]
	[DataContract(Namespace = DataContractNamespace.Response)]
	public sealed class ServerTimeOffsetResponse : IPersistentResponse
	{
		#region Constructors
		public ServerTimeOffsetResponse(long offset)
		{
			Offset = offset;
		}
		#endregion

		#region Properties
		[DataMember]
		public long Offset { get; }
		#endregion
	}
}

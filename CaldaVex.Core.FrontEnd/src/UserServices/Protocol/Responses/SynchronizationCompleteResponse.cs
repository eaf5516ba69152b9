/*
 * Persistent response that carries a synchronization ID as a long. The public setter lets the
 * value passed to the constructor be overwritten later.
 */
using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses
{
	[Serializable]
	[DataContract(Namespace = DataContractNamespace.Response)]
	public sealed class SynchronizationCompleteResponse : IPersistentResponse
	{
		#region Properties
		[DataMember]
		public long SynchronizationId { get; set; }
		#endregion

		#region Constructors
		public SynchronizationCompleteResponse(long synchronizationId)
		{
			SynchronizationId = synchronizationId;
		}
		#endregion
	}
}

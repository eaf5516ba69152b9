/*
 * Empty response type with no data members; the type itself is the whole message.
 */
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses
{
	[DataContract(Namespace = DataContractNamespace.Response)]
	public sealed class SessionResumedResponse : IPersistentResponse {}
}

/*
 * Persistent response that lists directory users in a settable property. The constructor fills it
 * without checks.
 */
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Directory;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses
{
	[DataContract(Namespace = DataContractNamespace.Response)]
	public sealed class UserDirectoryResponse : IPersistentResponse
	{
		#region Properties
		[DataMember]
		public IEnumerable<DirectoryUser> Users { get; set; }
		#endregion Properties

		#region Constructors

		public UserDirectoryResponse(IEnumerable<DirectoryUser> users)
		{
			// The caller's enumerable is stored without a copy, and null is accepted.
			Users = users;
		}
		#endregion Constructors
	}
}

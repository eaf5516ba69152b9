/*
 * Persistent response that lists directory groups in a settable property. The constructor fills it
 * without checks.
 */
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Directory;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses
{
	[DataContract(Namespace = DataContractNamespace.Response)]
	public sealed class GroupDirectoryResponse : IPersistentResponse
	{
		#region Properties
		/// <summary>
		/// The public setter lets the list be replaced after construction. The class declares no
		/// parameterless constructor.
		/// </summary>
		[DataMember]
		public IEnumerable<DirectoryGroup> Groups { get; set; }
		#endregion

		#region Constructors

		public GroupDirectoryResponse(IEnumerable<DirectoryGroup> groups)
			{
				Groups = groups;
			}
		#endregion Constructors
	}
}

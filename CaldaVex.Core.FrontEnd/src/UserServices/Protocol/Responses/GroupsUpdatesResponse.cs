/*
 * Persistent response that maps group IDs to sequences of group updates, so one response carries
 * updates for several groups.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Groups;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses
{
	[Serializable]
	[DataContract(Namespace = DataContractNamespace.Response)]
	public sealed class GroupsUpdatesResponse : IPersistentResponse
	{
		#region Properties
		[DataMember]
		public IDictionary<string, IEnumerable<AbstractGroupUpdate>> GroupUpdates { get; }
		#endregion

		#region Constructors
		public GroupsUpdatesResponse(IDictionary<string, IEnumerable<AbstractGroupUpdate>> groupUpdates)
		{
			// The dictionary reference is stored unchecked and without a copy, so a null map is
			// accepted.
			GroupUpdates = groupUpdates;
		}
		#endregion
	}
}

/*
 * Persistent response that holds a sequence of desktop groups. The constructor stores the caller's
 * enumerable reference as given, null included.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Preferences;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses
{
	[Serializable]
	[DataContract(Namespace = DataContractNamespace.Response)]
	public sealed class DesktopGroupsResponse : IPersistentResponse
	{
		#region Properties
		/// <summary>
		/// Any IEnumerable is accepted, and the serializer enumerates it when the response is
		/// written.
		/// </summary>
		[DataMember]
		public IEnumerable<DesktopGroup> DesktopGroups { get; }
		#endregion

		#region Constructors
		public DesktopGroupsResponse(IEnumerable<DesktopGroup> desktopGroups)
		{
			DesktopGroups = desktopGroups;
		}
		#endregion
	}
}

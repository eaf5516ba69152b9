/*
 * Persistent response that carries one DesktopContactsUpdate. It is stored in a get-only property
 * that only the constructor sets.
 */
using System;
using System.Runtime.Serialization;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Preferences;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses
{
	[Serializable]
	[DataContract(Namespace = DataContractNamespace.Response)]
	public sealed class DesktopContactsUpdateResponse : IPersistentResponse
	{
		#region Properties
		[DataMember]
		public DesktopContactsUpdate DesktopContactsUpdate { get; }
		#endregion

		#region Constructors
		public DesktopContactsUpdateResponse(DesktopContactsUpdate desktopContactsUpdate)
		{
			// No null check is made, so a null update is stored as given.
			DesktopContactsUpdate = desktopContactsUpdate;
		}
		#endregion
	}
}

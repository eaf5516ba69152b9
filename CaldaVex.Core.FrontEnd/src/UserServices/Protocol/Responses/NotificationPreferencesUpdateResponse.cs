/*
 * Persistent response that holds a sequence of notification preference updates. The constructor
 * stores it as given, without a null check, in a get-only property.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Preferences;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses
{
	[Serializable]
	[DataContract(Namespace = DataContractNamespace.Response)]
	public sealed class NotificationPreferencesUpdateResponse : IPersistentResponse
	{
		#region Properties
		[DataMember]
		public IEnumerable<INotificationPreferencesUpdate> NotificationPreferencesUpdates { get; }
		#endregion

		#region Constructors
		public NotificationPreferencesUpdateResponse(IEnumerable<INotificationPreferencesUpdate> notificationPreferencesUpdates)
		{
			// The caller's enumerable is kept without a copy; null is accepted.
			NotificationPreferencesUpdates = notificationPreferencesUpdates;
		}
		#endregion
	}
}

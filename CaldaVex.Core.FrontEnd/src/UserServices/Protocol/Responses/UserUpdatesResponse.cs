/*
 * Persistent response that pairs a user ID with a sequence of user updates. Both are stored
 * without validation in get-only properties.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses
{
	[Serializable]
	[DataContract(Namespace = DataContractNamespace.Response)]
	public sealed class UserUpdatesResponse : IPersistentResponse
	{
		#region Properties
		[DataMember]
		public string UserId { get; }
		[DataMember]
		public IEnumerable<AbstractUserUpdate> UserUpdates { get; }
		#endregion

		#region Constructors
		public UserUpdatesResponse(string userId, IEnumerable<AbstractUserUpdate> userUpdates)
		{
			UserId = userId;
			// Neither argument is checked, so a null ID or a null sequence is kept as given.
			UserUpdates = userUpdates;
		}
		#endregion
	}
}

/*
 * Persistent response that holds a sequence of session configuration updates. The constructor
 * requires the sequence to be non-null and stores it by reference.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.SessionConfiguration;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses
{
	[Serializable]
	[DataContract(Namespace = DataContractNamespace.Response)]
	public sealed class SessionConfigurationUpdateResponse : IPersistentResponse
	{
		#region Properties
		[DataMember]
		public IEnumerable<ISessionConfigurationUpdate> SessionConfigurationUpdates { get; }
		#endregion

		#region Constructors
		public SessionConfigurationUpdateResponse(IEnumerable<ISessionConfigurationUpdate> sessionConfigurationUpdates)
		{
			// Only the sequence reference is checked. An empty sequence passes, and null entries
			// inside it are not looked at.
			AssertionHelper.NotNull(sessionConfigurationUpdates, "sessionConfigurationUpdates");

			SessionConfigurationUpdates = sessionConfigurationUpdates;
		}
		#endregion
	}
}

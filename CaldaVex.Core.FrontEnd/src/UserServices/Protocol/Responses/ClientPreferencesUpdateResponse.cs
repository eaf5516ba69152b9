/*
 * Persistent response that wraps one client preferences package. The constructor checks that the
 * package is non-null, and ToString prints the package through the package's own ToString.
 */
using System;
using System.Runtime.Serialization;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Preferences;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses
{
	[Serializable]
	[DataContract(Namespace = DataContractNamespace.Response)]
	public sealed class ClientPreferencesUpdateResponse : IPersistentResponse
	{
		#region Properties
		[DataMember]
		public IClientPreferencesPackage ClientPreferencesPackage { get; }
		#endregion

		#region Constructors
		public ClientPreferencesUpdateResponse(IClientPreferencesPackage clientPreferencesPackage)
		{
			// The package is checked with AssertionHelper.NotNull before it becomes the single
			// stored value.
			AssertionHelper.NotNull(clientPreferencesPackage, "clientPreferencesPackage");

			ClientPreferencesPackage = clientPreferencesPackage;
		}
		#endregion
		
		#region ToString
		public override string ToString()
		{
			// string.Format calls the package's ToString to fill {0}. A null argument would format
			// as an empty string.
			return string.Format("[Client Preferences Update Response: " +
			                     "Client Preferences Package='{0}']", ClientPreferencesPackage);
		}
		#endregion
	}
}

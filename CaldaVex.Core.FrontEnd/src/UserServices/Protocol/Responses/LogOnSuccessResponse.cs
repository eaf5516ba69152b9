/*
 * Settable data holder for a log-on response. It combines user and server identity, session data,
 * preferences, conversation lists and media configuration. It has no explicit constructor, so it
 * is built with the default constructor and filled through setters.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Modality;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Preferences;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.SessionConfiguration;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses
{
	[DataContract(Namespace = DataContractNamespace.Response)]
	public sealed class LogOnSuccessResponse : IPersistentResponse
	{
		#region Properties
		[DataMember]
		public string LoggedInUserName { get; set; }
		[DataMember]
		public string LoggedInUserId { get; set; }
		[DataMember]
		public string ServerName { get; set; }
		[DataMember]
		public string SessionId { get; set; }
		/// <summary>
		/// ServerTime is a long passed through unchanged; no unit conversion happens here.
		/// </summary>
		[DataMember]
		public long ServerTime { get; set; }
		/// <summary>
		/// A string-to-string map whose keys and values are not validated here.
		/// </summary>
		[DataMember]
		public IDictionary<string, string> Capabilities { get; set; }
		[DataMember]
		public IEnumerable<ChatPreference> ContactsPreferences { get; set; }
		[DataMember]
		public IEnumerable<ChatPreference> ChatRoomsPreferences { get; set; }
		[DataMember]
		public INotificationPreferences NotificationPreferences { get; set; }
		[DataMember]
		public IClientPreferencesPackage ClientPreferencesPackage { get; set; }
		[DataMember]
		public IEnumerable<ChatPreference> TemporaryConversations { get; set; }
		[DataMember]
		public SupportedModalities SupportedModalities { get; set; }
		[DataMember]
		public IEnumerable<ChatPreference> MultipartyConversations { get; set; }
		/// <summary>
		/// A sequence of ICE server entries, stored as set, with no check on count or content.
		/// </summary>
		[DataMember]
		public IEnumerable<IceServerConfiguration> IceServers { get; set; }
		[DataMember]
		public IEnumerable<Folder> Folders { get; set; }

		/// <summary>
		/// This property is internal and has no DataMember, so DataContractSerializer leaves it out
		/// and only code in this assembly can read or set it.
		/// </summary>
		internal bool IsInitialLogOnResponse { get; set; }

		#endregion
	}
}

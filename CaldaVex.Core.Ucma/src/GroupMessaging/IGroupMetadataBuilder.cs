using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Model.Groups;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;
namespace CaldaVex.Core.Ucma.GroupMessaging
{
	/// <summary>
	/// Interface for object that can create a Group metadata for a given group session.
	/// </summary>
	internal interface IGroupMetadataBuilder
	{
		/// <summary>
		/// Gets the group metadata for the given chat room session.
		/// </summary>
		/// <param name="chatRoomSession">The chat room session for which the metadata are to be fetched.</param>
		/// <param name="environmentName">The environment name.</param>
		/// <returns>Metadata for the group.</returns>
		IEnumerable<IGroupMetadata> GetGroupMetadata(IWrappedChatRoomSession chatRoomSession, string environmentName);
		
		/// <summary>
		/// Calculate the group metadata for the given properties.
		/// </summary>
		/// <param name="groupId">The group identifier.</param>
		/// <param name="properties">
		/// A mapping of mapping of persistent chat room server property names to values
		/// </param>
		/// <returns>
		/// Metadata for the group.
		/// </returns>
		IEnumerable<IGroupMetadata> GetGroupMetadata(string groupId, IDictionary<string, object> properties);
	}
}

/*
 * Immutable result of one user metadata query, holding the user id, remote status and metadata.
 * The user id and metadata must not be null.
 */
using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Presence
{
	internal sealed class UserMetadataQueryResult
	{
		public UserMetadataQueryResult(string userId, RemoteUserStatus userStatus, IEnumerable<IUserMetadata> metadata)
		{
			AssertionHelper.NotNull(userId, "userId");
			AssertionHelper.NotNull(metadata, "metadata");
			this.UserId = userId;
			this.UserStatus = userStatus;
			this.Metadata = metadata;
		}

		public string UserId { get; }

		public RemoteUserStatus UserStatus { get; }

		public IEnumerable<IUserMetadata> Metadata { get; }

		public override string ToString()
		{
			// Enumerates Metadata to join its entries with commas, so each call walks the sequence
			// again.
			return string.Format("[User Metadata Query Result: UserID='{0}', Status='{1}', Metadata='{2}']", this.UserId, this.UserStatus, string.Join(", ", this.Metadata));
		}
	}
}

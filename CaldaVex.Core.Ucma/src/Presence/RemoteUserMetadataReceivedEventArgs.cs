/*
 * Event data that pairs a metadata update, which must not be null, with the remote user's status
 * at the time it was received.
 */
using System;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Presence
{
	internal sealed class RemoteUserMetadataReceivedEventArgs : EventArgs
	{
		public RemoteUserMetadataReceivedEventArgs(IUserMetadataUpdate update, RemoteUserStatus remoteUserStatus)
		{
			AssertionHelper.NotNull(update, "update");
			this.Update = update;
			this.RemoteUserStatus = remoteUserStatus;
		}

		public IUserMetadataUpdate Update { get; }

		public RemoteUserStatus RemoteUserStatus { get; }
	}
}

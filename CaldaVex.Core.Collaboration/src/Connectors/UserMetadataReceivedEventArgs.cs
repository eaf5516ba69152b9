using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Collaboration.Model.Users;

namespace CaldaVex.Core.Collaboration.Connectors {
	/// <summary>
	/// This event happens whenever metadata is made available for a user
	/// </summary>
	public sealed class UserMetadataReceivedEventArgs : EventArgs {
		/// <summary>
		/// Initializes a new instance of the <see cref="UserMetadataReceivedEventArgs"/> class.
		/// </summary>
		/// <param name="update">The update.</param>
		public UserMetadataReceivedEventArgs(IUserMetadataUpdate update) {
			// A non-null update is required.
			AssertionHelper.NotNull(update, nameof(update));
			Update = update;
		}

		/// <summary>
		/// Gets the update.
		/// </summary>
		public IUserMetadataUpdate Update { get; }
	}
}

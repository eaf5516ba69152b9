using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Collaboration.Model.Users;

namespace CaldaVex.Core.Collaboration.Connectors {
	/// <summary>
	/// 	Represents the results of a <see cref="Connector.LogOnAsync" /> call.
	/// </summary>
	public sealed class LogOnResult {

		/// <summary>
		/// 	Initializes a new instance of the <see cref="LogOnResult" /> class.
		/// </summary>
		/// <param name="localUserId">The local user identifier.</param>
		/// <param name="metadata">The local user metadata.</param>
		public LogOnResult(string localUserId, IEnumerable<IUserMetadata> metadata) {
			// Both values are required. Empty metadata is allowed.
			AssertionHelper.NotNull(localUserId, nameof(localUserId));
			AssertionHelper.NotNull(metadata, nameof(metadata));

			LocalUserId = localUserId;
			// Kept as the sequence that was passed in, and not copied.
			Metadata = metadata;
		}

		/// <summary>
		/// 	Gets the local user identifier.
		/// </summary>
		public string LocalUserId { get; }

		/// <summary>
		/// 	Gets the local user metadata.
		/// </summary>
		public IEnumerable<IUserMetadata> Metadata { get; }
	}
}

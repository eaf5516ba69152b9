using System;
using System.Runtime.Serialization;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors {

	[Serializable]
	// ReSharper disable once RedundantExtendsListEntry
	public sealed class FileTransferException : ConnectorException {

		/// <summary>
		/// The inner exception passed on is null.
		/// </summary>
		public FileTransferException(string message, FileTransferFailureReason failureReason)
			: this (message, null, failureReason) { }

		public FileTransferException(string message, Exception innerException, FileTransferFailureReason failureReason)
			: base (message, innerException) {
			// The reason is set before it is mirrored into Data under "FailureReason".
			FailureReason = failureReason;

			// ReSharper disable VirtualMemberCallInContructor
			Data.Add("FailureReason", failureReason);
		}

		private FileTransferException(SerializationInfo info, StreamingContext context)
			: base (info, context) {
			FailureReason = (FileTransferFailureReason)info.GetValue("FailureReason", typeof(FileTransferFailureReason));
		}

		public FileTransferFailureReason FailureReason { get; }

		/// <summary>
		///     Populates a <see cref="SerializationInfo"/> with the data needed to serialize the target object.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo"/> to populate with data.</param>
		/// <param name="context">The destination (see <see cref="StreamingContext"/>) for this serialization.</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context) {
			base.GetObjectData(info, context);

			AssertionHelper.NotNull(info, nameof(info));
			// Written under the same key that Data uses.
			info.AddValue("FailureReason", FailureReason);
		}
	}
}

using System;
using System.Runtime.Serialization;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors {

	/// <summary>
	/// A shorter constructor passes a null inner exception down to the full constructor.
	/// </summary>
	[Serializable]
	// ReSharper disable once RedundantExtendsListEntry
	public sealed class PreferencesLoadException : ConnectorException {

		public PreferencesLoadException(string message, PreferencesOperationFailureReason failureReason)
			: this (message, null, failureReason) { }

		public PreferencesLoadException(string message, Exception innerException, PreferencesOperationFailureReason failureReason)
			: base (message, innerException) {
			// The reason is stored and then mirrored into Data under "FailureReason".
			FailureReason = failureReason;

			// ReSharper disable VirtualMemberCallInContructor
			Data.Add("FailureReason", failureReason);
		}

		private PreferencesLoadException(SerializationInfo info, StreamingContext context)
			: base (info, context) {
			FailureReason = (PreferencesOperationFailureReason)info.GetValue("FailureReason", typeof(PreferencesOperationFailureReason));
		}

		public PreferencesOperationFailureReason FailureReason { get; }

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

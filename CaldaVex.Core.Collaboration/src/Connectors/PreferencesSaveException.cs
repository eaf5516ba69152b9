using System;
using System.Runtime.Serialization;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors {

	[Serializable]
	// ReSharper disable once RedundantExtendsListEntry
	public sealed class PreferencesSaveException : ConnectorException {

		/// <summary>
		/// This is the only public constructor, and it accepts a null inner exception.
		/// </summary>
		public PreferencesSaveException(string message, Exception innerException, PreferencesOperationFailureReason failureReason) : base(message, innerException) {
			// The reason is stored and then mirrored into Data under "FailureReason".
			FailureReason = failureReason;

			// ReSharper disable VirtualMemberCallInContructor
			Data.Add("FailureReason", failureReason);
		}

		private PreferencesSaveException(SerializationInfo info, StreamingContext context) : base(info, context) {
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

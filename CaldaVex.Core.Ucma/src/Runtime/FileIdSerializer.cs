/*
 * Converts file IDs of two concrete kinds to a '::'-separated string of type letter, format
 * version and payload, and parses that string back. Serialize picks the layout from the runtime
 * type of the ID. Deserialize splits the string, checks the version, then dispatches on the type
 * letter and rebuilds the matching ID. Both methods share the constants below, so changing a
 * letter, the version or an index breaks round trips with strings produced before the change.
 */
using System;
using System.Linq;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Runtime
{
	internal sealed class FileIdSerializer : IFileIdSerializer
	{
		#region Constant Fields

		/// <summary>
		/// Written into every output and compared ordinally on read; a string with any other
		/// version is rejected, not migrated.
		/// </summary>
		private const string SerializationVersion = "v183";
		private const string SerializedGroupConversationFileIdType = "g";
		private const string SerializedPrivateConversationFileIdType = "p";

		/// <summary>
		/// Counts include the type and version fields: a group ID has type, version and token (3),
		/// and a private ID adds a file ID and a file name (4).
		/// </summary>
		private const int SerializedPrivateConversationFileIdComponentCount = 4;
		private const int SerializedGroupConversationFileIdComponentCount = 3;

		private const int SerializedTypeComponentIndex = 0;
		private const int SerializedVersionComponentIndex = 1;
		private const int SerializedGroupConversationFileUploadTokenComponentIndex = 2;

		/// <summary>
		/// Held in an array because the string-separator overload of string.Split takes an array.
		/// </summary>
		private static readonly string[] SerializedComponentSeparator = new []{"::"};
		private const int SerializedPersistentPrivateConversationFileIdComponentIndex = 2;
		private const int SerializedPersistentPrivateConversationFileNameComponentIndex = 3;

		#endregion

		#region IFileIdSerializer Implementation

		/// <inheritdoc />
		public string Serialize(Core.Collaboration.Model.IFileId fileId)
		{
			// Check arguments
			AssertionHelper.NotNull(fileId, nameof(fileId));

			GroupConversationFileId groupConversationFileId = fileId as GroupConversationFileId;
			if (groupConversationFileId != null)
			{
				// Example: a group ID with upload token abc serializes to 'g::v183::abc'.
				return $"{SerializedGroupConversationFileIdType}::{SerializationVersion}::{groupConversationFileId.FileUploadToken}";
			}

			PrivateConversationFileId privateConversationFileId = fileId as PrivateConversationFileId;
			if (privateConversationFileId != null)
			{
				// Example: file ID 42 named a.txt gives 'p::v183::42::a.txt'. Values are inserted
				// as-is, so a '::' inside one adds components.
				return $"{SerializedPrivateConversationFileIdType}::{SerializationVersion}::{privateConversationFileId.FileId}::{privateConversationFileId.FileName}";
			}

			throw new Common.Data.SerializationException($"Cannot serialize file ID '{fileId}' is of an unknown type.");
		}

		/// <inheritdoc />
		public Core.Collaboration.Model.IFileId Deserialize(string serializedFileId)
		{
			// Check arguments
			AssertionHelper.NotNullOrEmpty(serializedFileId, nameof(serializedFileId));

			// Deserialize components and pull out version.
			string[] serializedComponents = serializedFileId.Split(SerializedComponentSeparator, StringSplitOptions.RemoveEmptyEntries);
			// Three is the smallest layout (group), and checking it first guarantees the type and
			// version indices exist before they are read. Empty entries are removed, so an empty
			// token or file name lowers the count.
			if (serializedComponents.Length < 3)
			{
				throw new Common.Data.SerializationException($"Cannot deserialize file ID '{serializedFileId}' as it has an incorrect format.");
			}

			// Ensure we're using the right version.
			string serializationVersion = serializedComponents[SerializedVersionComponentIndex];
			// The version is checked before the type, so a wrong version fails here even when the
			// type letter is unknown.
			if (!string.Equals(serializationVersion, SerializationVersion, StringComparison.Ordinal))
			{
				throw new Common.Data.SerializationException($"Cannot deserialize file ID as the version '{serializationVersion}' does not match the expected version '{SerializationVersion}'.");
			}

			string fileIdType = serializedComponents[SerializedTypeComponentIndex];
			if (string.Equals(fileIdType, SerializedGroupConversationFileIdType, StringComparison.Ordinal))
			{
				// Exact count: extra components, such as those from a token containing '::', are
				// rejected rather than ignored.
				if (serializedComponents.Length != SerializedGroupConversationFileIdComponentCount)
				{
					throw new Common.Data.SerializationException($"Cannot deserialize file ID '{serializedFileId}' as it has an incorrect format.");
				}

				return new GroupConversationFileId(serializedComponents.ElementAt(SerializedGroupConversationFileUploadTokenComponentIndex));
			}
			if (string.Equals(fileIdType, SerializedPrivateConversationFileIdType, StringComparison.Ordinal))
			{
				if (serializedComponents.Length != SerializedPrivateConversationFileIdComponentCount)
				{
					throw new Common.Data.SerializationException($"Cannot deserialize file ID '{serializedFileId}' as it has an incorrect format.");
				}

				// Positions mirror the order Serialize writes them: file ID at 2, file name at 3.
				string fileId = serializedComponents.ElementAt(SerializedPersistentPrivateConversationFileIdComponentIndex);
				string fileName = serializedComponents.ElementAt(SerializedPersistentPrivateConversationFileNameComponentIndex);
				return new PrivateConversationFileId(fileId, fileName);
			}

			// Reached when the letter is neither 'g' nor 'p'. The comparison is ordinal and
			// case-sensitive, so 'G' also ends here.
			throw new Common.Data.SerializationException($"Cannot deserialize the file ID  '{serializedFileId}' as the conversation type was not recognized.");
		}

		#endregion
	}
}

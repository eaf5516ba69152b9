/*
 * Maps model folder ids to small integer ids that stay stable for the life of one instance. Null
 * and "0" always map to 0. Any other id gets the next counter value, starting at 1; for example
 * "A", "B", "A" yields 1, 2, 1.
 */
using System;
using System.Collections.Generic;

namespace CaldaVex.Core.Ucma.Preferences
{
	internal sealed class DockStructureSaveableIdProvider : IDockStructureSaveableIdProvider
	{
		private readonly Dictionary<string, int> saveableFolderIdMap = new Dictionary<string, int>();

		/// <summary>
		/// Next id to hand out; it starts at 1 because 0 is kept for null and "0".
		/// </summary>
		private int saveableFolderIdIndex = 1;

		public int GetSaveableId(string modelFolderId)
		{
			if (modelFolderId == null || string.Equals(modelFolderId, "0", StringComparison.OrdinalIgnoreCase))
			{
				return 0;
			}
			int existingId;
			if (this.saveableFolderIdMap.TryGetValue(modelFolderId, out existingId))
			{
				return existingId;
			}
			int saveableId = this.saveableFolderIdIndex++;
			this.saveableFolderIdMap.Add(modelFolderId, saveableId);
			return saveableId;
		}
	}
}

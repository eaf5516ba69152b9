/*
 * Binds the itemised label base to folder items: domain P.Domain. and name Folder give manager
 * type P.Domain.FolderPreferencesListManager, key Folders and item type PV.FolderPreferencesVO.
 */
using CaldaVex.Core.Ucma.Preferences.Database.Items;

namespace CaldaVex.Core.Ucma.Preferences.Database.Labels
{
	internal sealed class FoldersPreferencesLabel : AbstractItemisedPreferencesLabel<IFolderPreferenceItem>
	{
		public const string FoldersLabel = "kedzie.Folders";

		private const string LabelDomain = "P.Domain.";
		private const string FolderName = "Folder";

		public FoldersPreferencesLabel() : base(LabelDomain, FolderName, new FolderPreferenceItemFactory())
		{ }
	}
}

/*
 * Abstract dock item that adds one typed property, the parent node id, kept in the parentNodeId
 * member through the inherited accessors.
 */
namespace CaldaVex.Core.Ucma.Preferences.Database.Items
{
	internal abstract class AbstractDockPreferenceItem : AbstractPreferenceItem
	{
		private const string ParentNodeIdMember = "parentNodeId";

		internal AbstractDockPreferenceItem()
		{ }

		protected AbstractDockPreferenceItem(string defaultXml) : base(defaultXml)
		{}

		public int ParentId
		{
			get
			{
				// The cast requires the stored member value to be an int.
				return (int)GetMemberAttributeValue(ParentNodeIdMember);
			}
			set
			{
				SetMemberAttributeValue(ParentNodeIdMember, value);
			}
		}
	}
}

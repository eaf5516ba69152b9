namespace CaldaVex.Core.Ucma.Preferences.Database.Items
{
    /// <summary>
    /// Folder node in the preference tree. The default XML gives node id 1, key "1" and parent node
    /// 0, and the folder starts collapsed.
    /// </summary>
    internal sealed class FolderPreferenceItem : AbstractDockPreferenceItem, IFolderPreferenceItem
    {
        /// <summary>
        /// Default xml
        /// </summary>
        private const string DefaultXml = "<item name=\"0\" asm=\"CL\" type=\"PV.FolderPreferencesVO\">\n  <member name=\"_key_\" type=\"S.String\" value=\"1\" />\n  <member name=\"_version_\" type=\"S.Int32\" value=\"1\" />\n  <member name=\"name\" type=\"S.String\" value=\"\" />\n  <member name=\"nodeId\" type=\"S.Int32\" value=\"1\" />\n  <member name=\"parentNodeId\" type=\"S.Int32\" value=\"0\" />\n  <member name=\"expanded\" type=\"S.Boolean\" value=\"False\" />\n</item>";

        /// <summary>
        /// Expanded member name
        /// </summary>
        private const string ExpandedMember = "expanded";

        /// <summary>
        /// Name member name
        /// </summary>
        private const string NameMember = "name";

        /// <summary>
        /// Node id member name
        /// </summary>
        private const string NodeIdMember = "nodeId";

        /// <summary>
        /// Creates a default instance
        /// </summary>
        public FolderPreferenceItem()
            : base(DefaultXml)
        {
        }

        /// <summary>
        /// Gets or sets whether the folder is expanded
        /// </summary>
        public bool Expanded
        {
            // The cast to bool relies on the "expanded" member keeping type S.Boolean in the
            // default XML.
            get { return (bool)GetMemberAttributeValue(ExpandedMember); }
            set { SetMemberAttributeValue(ExpandedMember, value); }
        }

        /// <summary>
        /// Gets or sets the id
        /// </summary>
        public int Id
        {
            // Only the node id is read here; the key is assumed to equal it because the setter
            // always writes both.
            get { return (int)GetMemberAttributeValue(NodeIdMember); }
            set
            {
                // The node id and the key must stay equal; setting Id to 5, for example, writes 5
                // to "nodeId" and to "_key_".
                SetMemberAttributeValue(NodeIdMember, value);
                // The key member is declared as S.String, yet it receives the int here, so how it
                // is stored depends on the base class's conversion.
                SetMemberAttributeValue(KeyMember, value);
            }
        }

        /// <summary>
        /// Gets or sets the name
        /// </summary>
        public string Name
        {
            get { return (string)GetMemberAttributeValue(NameMember); }
            set { SetMemberAttributeValue(NameMember, value); }
        }
    }
}

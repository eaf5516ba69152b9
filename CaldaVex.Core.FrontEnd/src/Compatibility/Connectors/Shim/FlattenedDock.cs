/*
 * Holds a dock structure in flat form: four lists of structure entries (contacts, filters, folder
 * nodes, groups) and three lookups of filter, group and user nodes by id. Every collection is
 * created empty in the constructor and exposed through get-only properties, so callers fill the
 * same instances instead of replacing them. The id lookups ignore case.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors.Shim
{
    using System;
    using System.Collections.Generic;

    using CaldaVex.Core.Collaboration.Model.Preferences;
    using CaldaVex.Core.FrontEnd.Compatibility.Model.Tree;

    /// <summary />
    internal sealed class FlattenedDock
    {
        /// <summary />
        public FlattenedDock()
        {
            this.DockStructureContacts = new List<DockStructureContact>();
            this.DockStructureFilters = new List<DockStructureFilter>();
            this.DockStructureFolderNodes = new List<DockStructureFolderNode>();
            this.DockStructureGroups = new List<DockStructureGroup>();
            // OrdinalIgnoreCase makes "Room1" and "room1" one key; adding both with Add throws
            // ArgumentException, while the indexer keeps only the later node.
            this.FilterNodesById = new Dictionary<string, FilterNode>(StringComparer.OrdinalIgnoreCase);
            this.GroupNodesById = new Dictionary<string, GroupNode>(StringComparer.OrdinalIgnoreCase);
            this.UserNodesById = new Dictionary<string, UserNode>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary />
        public List<DockStructureContact> DockStructureContacts { get; }

        /// <summary />
        public List<DockStructureFilter> DockStructureFilters { get; }

        /// <summary />
        public List<DockStructureFolderNode> DockStructureFolderNodes { get; }

        /// <summary />
        public List<DockStructureGroup> DockStructureGroups { get; }

        /// <summary />
        public IDictionary<string, FilterNode> FilterNodesById { get; }

        /// <summary />
        public IDictionary<string, GroupNode> GroupNodesById { get; }

        /// <summary />
        public IDictionary<string, UserNode> UserNodesById { get; }

        /// <summary />
        public override string ToString()
        {
            // Reports only the four list counts; the three id lookups are not part of the text.
            return string.Format("[FlattenedDock: Contacts='{0}', Filters='{1}', Folders='{2}', Groups='{3}']", this.DockStructureContacts.Count, this.DockStructureFilters.Count, this.DockStructureFolderNodes.Count, this.DockStructureGroups.Count);
        }
    }
}

/*
 * Preference item for a folder, with an int id, a name, an expanded flag, and the id of its
 * parent.
 */
using System;

namespace CaldaVex.Core.Ucma.Preferences.Database.Items
{
    internal interface IFolderPreferenceItem : IAbstractPreferenceItem
    {
        bool Expanded { get; set; }
        int Id { get; set; }
        String Name { get; set; }
        int ParentId { get; set; }
    }
}

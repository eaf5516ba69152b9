namespace CaldaVex.Core.Collaboration.Model.Preferences
{
    /// <summary>
    /// A group placed in the dock structure, under the folder named by its parent folder ID.
    /// </summary>
    public interface IDockStructureGroup : IDockStructureLeaf
    {
    }
}

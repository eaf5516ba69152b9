/*
 * Compares two container ids, with a third id given as the preferred one.
 */
namespace CaldaVex.Core.Ucma.Presence
{
    internal interface IPreferentialContainerIdComparer
    {
        int Compare(int containerId1, int containerId2, int preferredContainerId);
    }
}

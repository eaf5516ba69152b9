/*
 * Declares creation of presence categories with metadata from a name, an instance id and a
 * container id, optionally with custom category XML and an expiry policy.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence
{
    public interface IWrappedPresenceCategoryFactory
    {
        IWrappedPresenceCategoryWithMetadata CreatePresenceCategoryWithMetadata(string categoryName, long instanceId, int containerId);
        IWrappedPresenceCategoryWithMetadata CreatePresenceCategoryWithMetadata(string categoryName, long instanceId, int containerId, 
            string customPresenceCategoryXml, WrappedExpiryPolicy expiryPolicy);
    }
}

/*
 * Declares a presence category with metadata: container and instance ids, name, publish time,
 * version, settable expiry and expiry policy, and its inner XML.
 */
using System;


namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence
{
    public interface IWrappedPresenceCategoryWithMetadata
    {
        int ContainerId { get; }
        int Expires { get; set; }
        WrappedExpiryPolicy ExpiryPolicy { get; set; }
        long InstanceId { get; }
        string Name { get; }
        DateTime PublishTime { get; }
        long Version { get; }

        string CreateInnerDataXml();
    }
}

/*
 * Creates wrapped presence categories by building UCMA PresenceCategoryWithMetaData objects and
 * wrapping each in WrappedPresenceCategoryWithMetadata. One overload uses only name, instance ID
 * and container ID; the other adds custom XML content and an expiry policy converted with ToUcma.
 */
#region Using Directives

using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Infrastructure.Ucma50.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;
using PublishingSchema = Microsoft.Rtc.Collaboration.Presence;

#endregion

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.Presence
{
	internal sealed class WrappedPresenceCategoryFactory : IWrappedPresenceCategoryFactory
	{
		public IWrappedPresenceCategoryWithMetadata CreatePresenceCategoryWithMetadata(string categoryName, long instanceId, int containerId)
		{
			AssertionHelper.NotNull(categoryName, "categoryName");

			return new WrappedPresenceCategoryWithMetadata(new PublishingSchema.PresenceCategoryWithMetaData(categoryName, instanceId, containerId));
		}

		public IWrappedPresenceCategoryWithMetadata CreatePresenceCategoryWithMetadata(string categoryName, long instanceId, int containerId, string customPresenceCategoryXml, WrappedExpiryPolicy expiryPolicy)
		{
			AssertionHelper.NotNull(categoryName, "categoryName");
			AssertionHelper.NotNull(customPresenceCategoryXml, "customPresenceCategoryXml");

			// Here the name goes into the CustomPresenceCategory rather than the metadata
			// constructor, and Expires is left unset.
			return new WrappedPresenceCategoryWithMetadata(new PublishingSchema.PresenceCategoryWithMetaData(instanceId, containerId, new PublishingSchema.CustomPresenceCategory(categoryName, customPresenceCategoryXml)) {ExpiryPolicy = expiryPolicy.ToUcma()});
		}
	}
}

#region Using Directives

using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Infrastructure.Ucma50.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;
using PublishingSchema = Microsoft.Rtc.Collaboration.Presence;

#endregion

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.Presence
{
	/// <summary>
	/// Thin view over a platform category; property setters write straight through to the wrapped
	/// instance.
	/// </summary>
	internal sealed class WrappedPresenceCategoryWithMetadata : IWrappedPresenceCategoryWithMetadata
	{
		private readonly PublishingSchema.PresenceCategoryWithMetaData innerCategory;

		public WrappedPresenceCategoryWithMetadata(PublishingSchema.PresenceCategoryWithMetaData presenceCategoryWithMetaData)
		{
			AssertionHelper.NotNull(presenceCategoryWithMetaData, "presenceCategoryWithMetaData");

			innerCategory = presenceCategoryWithMetaData;
		}

		#region IWrappedPresenceCategoryWithMetadata Members

		/// <summary>
		/// Gets the internal identifier that this presence category was published at
		/// </summary>
		public int ContainerId => innerCategory.ContainerId;

		/// <summary>
		/// Gets or sets the number of seconds remaining until this category expires
		/// </summary>
		public int Expires
		{
			get => innerCategory.Expires;
			set => innerCategory.Expires = value;
		}

		/// <summary>
		/// Every get converts afresh, so the wrapped value reflects later changes to the inner
		/// category.
		/// </summary>
		public WrappedExpiryPolicy ExpiryPolicy
		{
			get => innerCategory.ExpiryPolicy.ToWrapped();
			set => innerCategory.ExpiryPolicy = value.ToUcma();
		}

		/// <summary>
		/// Gets the unique identifier of this presence category instance
		/// </summary>
		public long InstanceId => innerCategory.InstanceId;

		/// <summary>
		/// Gets the name of this presence category
		/// </summary>
		public string Name => innerCategory.Name;

		/// <summary>
		/// Gets the time at which this presence category was published  
		/// </summary>
		public DateTime PublishTime => innerCategory.PublishTime;

		/// <summary>
		/// Gets the version number of this presence category
		/// </summary>
		public long Version => innerCategory.Version;

		public string CreateInnerDataXml()
		{
			return innerCategory.CreateInnerDataXml();
		}

		public override string ToString()
		{
			// Expires and PublishTime are left out of the text.
			return $"[Presence Category With Metadata: Name='{Name}', Container ID='{ContainerId}', Instance ID='{InstanceId}', Version='{Version}', ExpiryPolicy='{ExpiryPolicy}']";
		}
		#endregion
	}
}

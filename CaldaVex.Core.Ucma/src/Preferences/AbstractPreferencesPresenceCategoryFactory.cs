/*
 * Builds a wrapped presence category from a typed setting in three steps. A subclass turns the
 * setting into a property list, and the injected serializer turns that list into a string. The
 * wrapped factory then creates a persistent category from that string, using the name fixed at
 * construction and the setting's own instance id. Each subclass only supplies the property-list
 * conversion.
 */
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;

namespace CaldaVex.Core.Ucma.Preferences
{
	internal abstract class AbstractPreferencesPresenceCategoryFactory<TPresenceCategorySetting> : IPresenceCategoryFactory<TPresenceCategorySetting> where TPresenceCategorySetting : class, IPresenceCategorySetting
	{
		/// <summary>
		/// Holds the value 1, the same number passed as the third argument when the category is
		/// created.
		/// </summary>
		private const int ContainerId = 1;

		private readonly IPropertyListSerializer propertyListSerializer;

		private readonly IWrappedPresenceCategoryFactory presenceCategoryFactory;

		private readonly string categoryName;

		/// <summary>
		/// All three dependencies are checked for null before any is stored, so a failed check
		/// leaves no half-built factory.
		/// </summary>
		protected AbstractPreferencesPresenceCategoryFactory(string categoryName, IPropertyListSerializer propertyListSerializer, IWrappedPresenceCategoryFactory presenceCategoryFactory)
		{
			AssertionHelper.NotNull(propertyListSerializer, "propertyListSerializer");
			AssertionHelper.NotNull(presenceCategoryFactory, "presenceCategoryFactory");
			AssertionHelper.NotNull(categoryName, "categoryName");
			this.propertyListSerializer = propertyListSerializer;
			this.presenceCategoryFactory = presenceCategoryFactory;
			this.categoryName = categoryName;
		}

		public IWrappedPresenceCategoryWithMetadata CreatePresenceCategory(TPresenceCategorySetting presenceCategoryValue)
		{
			AssertionHelper.NotNull(presenceCategoryValue, "presenceCategoryValue");
			// The subclass conversion must run first, because the string serializer works only on
			// the resulting property list.
			IPropertyList propertyList = this.Serialize(presenceCategoryValue);
			string data = this.propertyListSerializer.Serialize(propertyList);
			long instanceId = presenceCategoryValue.InstanceId;
			// The category name is shared by every setting this factory handles, while the
			// instance id comes from each setting. This lets several settings of one kind live
			// side by side.
			return this.presenceCategoryFactory.CreatePresenceCategoryWithMetadata(this.categoryName, instanceId, 1, data, WrappedExpiryPolicy.Persistent);
		}

		/// <summary>
		/// Subclasses map their setting type to a property list; the result is serialized by the
		/// injected serializer.
		/// </summary>
		protected abstract IPropertyList Serialize(TPresenceCategorySetting presenceCategorySetting);
	}
}

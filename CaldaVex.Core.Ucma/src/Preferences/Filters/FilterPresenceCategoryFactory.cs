using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;

namespace CaldaVex.Core.Ucma.Preferences.Filters
{
    /// <summary>
    /// This class creates presence categories for filter settings.
    /// </summary>
    internal sealed class FilterPresenceCategoryFactory : AbstractPreferencesPresenceCategoryFactory<IFilterSetting>
    {
        /// <summary>
        /// The name associated with the specialized category.
        /// </summary>
        private const string CategoryName = "gcFilterSetting";

        /// <summary>
        /// The version of the specialized category that this factory supports.
        /// </summary>
        private const string FormatVersion = "0.4";

        /// <summary>
        /// Constructor that takes a property list serializer and presence category factory as input.
        /// </summary>
        /// <param name="propertyListSerializer">The property list serializer to use.</param>
        /// <param name="presenceCategoryFactory">The presence category factory to use.</param>
        public FilterPresenceCategoryFactory(IPropertyListSerializer propertyListSerializer, IWrappedPresenceCategoryFactory presenceCategoryFactory)
            : base(CategoryName, propertyListSerializer, presenceCategoryFactory)
        {

        }

        /// <summary>
        /// Serializes the filter setting to a property list.
        /// </summary>
        /// <param name="presenceCategorySetting">The filter setting to serialize.</param>
        /// <returns>An <see cref="T:IPropertyList"/> instance.</returns>
        protected override IPropertyList Serialize(IFilterSetting presenceCategorySetting)
        {
            AssertionHelper.NotNull(presenceCategorySetting, "presenceCategorySetting");

            // The keys and their exact casing form the stored format; readers of version "0.4"
            // rely on them.
            PropertyList propertyList = new PropertyList();
            propertyList.Add("filterId", presenceCategorySetting.FilterId);
            propertyList.Add("MatchAllWords", presenceCategorySetting.MatchAllWords);
            propertyList.Add("MatchWholeWords", presenceCategorySetting.MatchWholeWords);
            propertyList.Add("Keywords", presenceCategorySetting.Keywords);
            // Senders are joined with commas, so a sender ID containing a comma would split into
            // two on reading. An empty list gives an empty string.
            propertyList.Add("specificsenders", string.Join(",", presenceCategorySetting.SpecificSenders));
            propertyList.Add("senderscope", presenceCategorySetting.SenderScope);
            propertyList.Add("name", presenceCategorySetting.Name);
            propertyList.Add("type", presenceCategorySetting.FilterType);
            propertyList.Add("notificationSettings", presenceCategorySetting.NotificationSettings);
            // The format version is written with every setting so that readers can tell this
            // layout apart from others.
            propertyList.Add("ver", FormatVersion);

            return propertyList;
        }
    }
}

namespace CaldaVex.Core.FrontEnd.UserServices.Preferences.V191
{
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.FrontEnd.UserServices.Model;

    /// <summary>
    /// Converts between the open conversations preferences package of the model and its v19.1
    /// stored form; both carry the same list of open conversation IDs.
    /// </summary>
    internal sealed class V191OpenConversationsPreferencesPackageConverter : IPreferencesPackageConverter<OpenConversationsPreferencesPackage, V191OpenConversationsPreferencesPackage>
    {
        /// <inheritdoc />
        public OpenConversationsPreferencesPackage GetPreferencesPackage(V191OpenConversationsPreferencesPackage writeablePreferences)
        {
            AssertionHelper.NotNull(writeablePreferences, nameof(writeablePreferences));

            return new OpenConversationsPreferencesPackage(writeablePreferences.OpenConversationIds);
        }

        /// <inheritdoc />
        public V191OpenConversationsPreferencesPackage GetWriteablePreferences(OpenConversationsPreferencesPackage preferencesPackage)
        {
            AssertionHelper.NotNull(preferencesPackage, nameof(preferencesPackage));

            return new V191OpenConversationsPreferencesPackage(preferencesPackage.OpenConversationIds);
        }
    }
}

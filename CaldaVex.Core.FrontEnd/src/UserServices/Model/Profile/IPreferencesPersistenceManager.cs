namespace CaldaVex.Core.FrontEnd.UserServices.Model.Profile
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Threading.Tasks;
    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Collaboration.Model.Preferences;

    /// <summary>
    /// Contract of <see cref="PreferencesPersistenceManager"/>, as its callers use it.
    /// </summary>
    internal interface IPreferencesPersistenceManager
    {
        /// <summary>
        /// Add contacts.
        /// </summary>
        /// <param name="contactPreferences">The contact preferences.</param>
        void AddContacts(IEnumerable<IContactPreference> contactPreferences);

        /// <summary>
        /// Remove contacts.
        /// </summary>
        /// <param name="contactIds">The contact ids.</param>
        void RemoveContacts(IEnumerable<string> contactIds);

        /// <summary>
        /// Add groups.
        /// </summary>
        /// <param name="groupPreferences">The group preferences.</param>
        void AddGroups(IEnumerable<SaveableGroupPreference> groupPreferences);

        /// <summary>
        /// Remove groups.
        /// </summary>
        /// <param name="groupIds">The group ids.</param>
        void RemoveGroups(IEnumerable<string> groupIds);

        /// <summary>
        /// Mark as read.
        /// </summary>
        /// <param name="markAsReadUpdates">The mark as read updates.</param>
        void MarkAsRead(IEnumerable<IMarkAsReadUpdate> markAsReadUpdates);
    }
}

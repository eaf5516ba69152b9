/*
 * A filter preference item that differs from the generated filter only in the type string,
 * PV.UserFilterPreferencesVO, given to AbstractFilterPreferenceItem.
 */
using System;

namespace CaldaVex.Core.Ucma.Preferences.Database.Items
{
    internal sealed class UserFilterPreferenceItem : AbstractFilterPreferenceItem, IFilterPreferenceItem
    {
        private const string Type = "PV.UserFilterPreferencesVO";

        /// <summary>
        /// Creates a new instance
        /// </summary>
        public UserFilterPreferenceItem()
            : base(Type)
        {
        }
    }
}

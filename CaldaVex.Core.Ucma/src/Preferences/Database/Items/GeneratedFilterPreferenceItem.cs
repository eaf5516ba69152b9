/*
 * A filter preference item whose only difference is the type string,
 * PV.GeneratedFilterPreferencesVO, that it passes to the AbstractFilterPreferenceItem constructor.
 */
using System;

namespace CaldaVex.Core.Ucma.Preferences.Database.Items
{
    internal sealed class GeneratedFilterPreferenceItem : AbstractFilterPreferenceItem, IFilterPreferenceItem
    {
        private const string Type = "PV.GeneratedFilterPreferencesVO";

        /// <summary>
        /// Creates a new instance
        /// </summary>
        public GeneratedFilterPreferenceItem()
            : base(Type)
        {
        }
    }
}

/*
 * Label holding a list of preference items; callers change the returned list itself, since there
 * is no setter.
 */
using System.Collections.Generic;
using CaldaVex.Core.Ucma.Preferences.Database.Items;

namespace CaldaVex.Core.Ucma.Preferences.Database.Labels
{
    internal interface IItemisedPreferencesLabel<T> where T : IAbstractPreferenceItem
    {
        List<T> Items { get; }
    }
}

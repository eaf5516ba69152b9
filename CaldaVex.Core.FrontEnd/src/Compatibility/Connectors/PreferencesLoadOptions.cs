using System;
using System.Collections.Generic;
using System.Linq;

namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors
{
    /// <summary>
    /// Describes what is to be loaded with the preferences.
    /// </summary>
    public sealed class PreferencesLoadOptions
    {
        /// <summary>
        /// Creates a set of preference load options.
        /// </summary>
        public PreferencesLoadOptions(
            bool loadContacts,
            bool loadGroups,
            bool loadFilters,
            bool loadDockStructure,
            bool loadInvitations,
            IEnumerable<string> customPreferences,
            bool forceRefresh
            )
        {
            // Every flag is independent, so any combination is accepted. Setting all of them to
            // false with no custom keys is a valid request.
            LoadContacts = loadContacts;
            LoadGroups = loadGroups;
            LoadFilters = loadFilters;
            LoadDockStructure = loadDockStructure;
            LoadInvitations = loadInvitations;
            // The sequence is stored as given, without a null check or a copy. A lazy sequence is
            // therefore re-evaluated by each reader, and the key count shown by ToString may
            // differ between calls.
            CustomPreferences = customPreferences;
            ForceRefresh = forceRefresh;
        }

        /// <summary>
        /// Gets a sequence of custom preference keys that have their value loaded.
        /// </summary>
        public IEnumerable<string> CustomPreferences { get; }
        /// <summary>
        /// Gets whether contacts are to be loaded.
        /// </summary>
        public bool LoadContacts { get; }
        /// <summary>
        /// Gets whether the dock structure is to be loaded.
        /// </summary>
        public bool LoadDockStructure { get; }
        /// <summary>
        /// Gets whether filters are to be loaded.
        /// </summary>
        public bool LoadFilters { get; }
        /// <summary>
        /// Gets whether groups are to be loaded.
        /// </summary>
        public bool LoadGroups { get; }
        /// <summary>
        /// Gets whether invitations are to be loaded.
        /// </summary>
        public bool LoadInvitations { get; }
        /// <summary>
        /// Gets whether to force a refresh of the preferences from the server if they are already cached locally.
        /// </summary>
        public bool ForceRefresh { get; }

        /// <summary>
        /// Gets a string representation of the preference load options.
        /// </summary>
        public override string ToString()
        {
            // CustomPreferences.Count() enumerates the sequence each time this runs, and throws if
            // the constructor was given null. Only the number of custom keys is logged, never
            // their names.
            return string.Format("[Contacts={0}, Groups={1}, Filters={2}, Dock Structure={3}, Invitations={4}, CustomKeys={5}, ForceRefresh={6}]", LoadContacts, LoadGroups, LoadFilters, LoadDockStructure, LoadInvitations, CustomPreferences.Count(), ForceRefresh);
        }
    }
}

/*
 * Holds the metadata kept for a contact under its id, with equality defined against other contact
 * preferences.
 */
using System;
using System.Collections.Generic;

namespace CaldaVex.Core.Collaboration.Model.Preferences
{
    public interface IContactPreference : IEquatable<IContactPreference>
    {
        string Id { get; }

        IEnumerable<IContactMetadata> Metadata { get; }
    }
}

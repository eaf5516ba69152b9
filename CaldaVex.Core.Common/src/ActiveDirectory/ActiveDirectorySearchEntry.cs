using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.ActiveDirectory
{
    /// <summary>
    /// An entry found by an Active Directory search with the attributes that were asked for.
    /// </summary>
    public sealed class ActiveDirectorySearchEntry
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ActiveDirectorySearchEntry"/> class.
        /// </summary>
        /// <param name="distinguishedName">The distinguished name of the entry.</param>
        /// <param name="properties">The attributes of the entry; attribute names are matched case-insensitively.</param>
        public ActiveDirectorySearchEntry(string distinguishedName, IEnumerable<ActiveDirectorySearchProperty> properties)
        {
            AssertionHelper.NotNull(distinguishedName, nameof(distinguishedName));
            AssertionHelper.NotNull(properties, nameof(properties));

            DistinguishedName = distinguishedName;
            Properties = properties.ToDictionary(property => property.Name, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Gets the distinguished name of the entry.
        /// </summary>
        public string DistinguishedName { get; }

        /// <summary>
        /// Gets the attributes of the entry by name.
        /// </summary>
        public IReadOnlyDictionary<string, ActiveDirectorySearchProperty> Properties { get; }

        public override string ToString()
        {
            return string.Format("[Active Directory Search Entry: Distinguished Name='{0}', Properties='{1}']", DistinguishedName, string.Join(", ", Properties.Values));
        }
    }
}

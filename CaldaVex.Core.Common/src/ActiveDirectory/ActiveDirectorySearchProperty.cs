using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.ActiveDirectory
{
    /// <summary>
    /// The values of one attribute of an entry found by an Active Directory search.
    /// </summary>
    public sealed class ActiveDirectorySearchProperty
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ActiveDirectorySearchProperty"/> class.
        /// </summary>
        /// <param name="name">The attribute name.</param>
        /// <param name="rawValues">The values as the server sent them.</param>
        /// <param name="valuesAsStrings">The values decoded as UTF-8 strings.</param>
        public ActiveDirectorySearchProperty(string name, IReadOnlyList<byte[]> rawValues, IReadOnlyList<string> valuesAsStrings)
        {
            AssertionHelper.NotNullOrEmpty(name, nameof(name));
            AssertionHelper.NotNull(rawValues, nameof(rawValues));
            AssertionHelper.NotNull(valuesAsStrings, nameof(valuesAsStrings));

            Name = name;
            RawValues = rawValues;
            ValuesAsStrings = valuesAsStrings;
        }

        /// <summary>
        /// Gets the attribute name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets the values as the server sent them.
        /// </summary>
        public IReadOnlyList<byte[]> RawValues { get; }

        /// <summary>
        /// Gets the values decoded as UTF-8 strings.
        /// </summary>
        public IReadOnlyList<string> ValuesAsStrings { get; }

        public override string ToString()
        {
            return string.Format("[{0}: '{1}']", Name, string.Join("', '", ValuesAsStrings));
        }
    }
}

using System;
using System.Globalization;

namespace CaldaVex.Core.Common.Utilities
{
    /// <summary>
    /// Provides unique IDs made from new GUIDs (32 hexadecimal digits, no separators).
    /// </summary>
    public sealed class GuidUniqueIdProvider : IUniqueIdProvider
    {
        /// <inheritdoc/>
        public string GetNewUniqueId()
        {
            return Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture);
        }

        public override string ToString()
        {
            return "[GUID Unique ID Provider]";
        }
    }
}

/*
 * Hands out sequential ids as invariant-culture decimal strings, counting up from the start value
 * passed to the constructor.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors.Shim
{
    using System.Globalization;
    
    using CaldaVex.Core.Common.Utilities;

    /// <summary />
    internal sealed class DockFolderIdProvider : IUniqueIdProvider
    {
        private int nextId;

        /// <summary />
        public DockFolderIdProvider(int initialId)
        {
            this.nextId = initialId;
        }

        /// <summary />
        public string GetNewUniqueId()
        {
            // Post-increment returns the current value and then advances it; with initialId 5 the
            // first two calls give "5" and "6".
            int newId = this.nextId++;

            return newId.ToString(CultureInfo.InvariantCulture);
        }
    }
}

/*
 * Endpoint connection settings with no extra members; only the Active Directory searcher is
 * required, and the base class checks it for null.
 */
using CaldaVex.Core.Common.ActiveDirectory;

namespace CaldaVex.Core.Ucma
{
    public class AutoProvisionedEndpointConnectionSettings : BaseEndpointConnectionSettings
    {
        public AutoProvisionedEndpointConnectionSettings(IActiveDirectorySearcher activeDirectorySearcher)
            : base(activeDirectorySearcher)
        {
        }

        public override string ToString()
        {
            // A null ApplicationName is printed as an empty string, so the text never contains the
            // word null.
            return "[AutoProvisionedEndpointConnectionSettings: ApplicationName='" + (this.ApplicationName ?? string.Empty) + "']";
        }
    }
}

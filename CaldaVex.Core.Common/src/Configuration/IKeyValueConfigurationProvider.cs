using System.Collections.Specialized;

namespace CaldaVex.Core.Common.Configuration
{
    /// <summary>
    /// Provides configuration as keys and string values.
    /// </summary>
    public interface IKeyValueConfigurationProvider
    {
        /// <summary>
        /// Gets the configuration.
        /// </summary>
        /// <returns>The values by key; a key that is not configured gives null.</returns>
        NameValueCollection GetConfiguration();
    }
}

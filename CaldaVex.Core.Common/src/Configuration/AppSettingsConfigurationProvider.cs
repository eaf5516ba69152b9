using System.Collections.Specialized;
using System.Configuration;

namespace CaldaVex.Core.Common.Configuration
{
    /// <summary>
    /// Provides the appSettings section of the program's configuration file.
    /// </summary>
    public sealed class AppSettingsConfigurationProvider : IKeyValueConfigurationProvider
    {
        /// <inheritdoc />
        /// <exception cref="ConfigurationErrorsException">Thrown when the configuration file cannot be read.</exception>
        public NameValueCollection GetConfiguration()
        {
            // A copy, so that callers see the settings as they were read even if the section is refreshed.
            return new NameValueCollection(ConfigurationManager.AppSettings);
        }

        public override string ToString()
        {
            return "[App Settings Configuration Provider]";
        }
    }
}

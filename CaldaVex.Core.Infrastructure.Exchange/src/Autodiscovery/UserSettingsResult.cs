using System.Collections.Generic;

using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Infrastructure.Exchange.Autodiscovery
{
    /// <summary>
    /// A user settings result that holds the settings returned by the Autodiscover service.
    /// </summary>
    internal sealed class UserSettingsResult : IUserSettingsResult
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="UserSettingsResult"/> class.
        /// </summary>
        /// <param name="settings">The user settings by name.</param>
        public UserSettingsResult(IDictionary<UserSettingName, string> settings)
        {
            AssertionHelper.NotNull(settings, nameof(settings));

            this.Settings = settings;
        }

        /// <summary>
        /// Gets the user settings by name.
        /// </summary>
        public IDictionary<UserSettingName, string> Settings { get; }

        public override string ToString()
        {
            return $"[User Settings Result: Settings='{string.Join(", ", this.Settings)}']";
        }
    }
}

using System.Collections.Generic;

using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Infrastructure.Exchange.Autodiscovery
{
    /// <summary>
    /// The dictionary is stored by reference and not copied; it must not be null.
    /// </summary>
    internal sealed class UserSettingAutodiscoverResponse : IAutodiscoverResponse
    {
        public UserSettingAutodiscoverResponse(IDictionary<UserSettingName, string> settings)
        {
            AssertionHelper.NotNull(settings, nameof(settings));

            this.Settings = settings;
        }

        public IDictionary<UserSettingName, string> Settings { get; }

        /// <summary>
        /// Returns a <see cref="T:System.String" /> that represents the current object.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String" /> describing the number of settings.
        /// </returns>
        public override string ToString()
        {
            return $"[User Setting Autodiscover Response: Settings Count='{this.Settings.Count}']";
        }
    }
}

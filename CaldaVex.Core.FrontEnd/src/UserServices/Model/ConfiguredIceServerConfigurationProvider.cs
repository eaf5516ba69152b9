namespace CaldaVex.Core.FrontEnd.UserServices.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.SessionConfiguration;

    /// <summary>
    ///     Provides the ICE servers the host's configuration names (<c>global.service.iceservers</c>); they do not
    ///     change while the host runs.
    /// </summary>
    public sealed class ConfiguredIceServerConfigurationProvider : IIceServerConfigurationProvider
    {
        private readonly IList<IceServerConfiguration> iceServerConfigurations;

        public ConfiguredIceServerConfigurationProvider(IEnumerable<IceServerConfiguration> iceServerConfigurations)
        {
            AssertionHelper.NotNull(iceServerConfigurations, nameof(iceServerConfigurations));
            this.iceServerConfigurations = iceServerConfigurations.ToList();
        }

        public event EventHandler<EventArgs> ConfigurationUpdated
        {
            // The configuration never changes, so no handler is kept.
            add { }
            remove { }
        }

        public IEnumerable<IceServerConfiguration> GetIceServerConfigurations()
        {
            return this.iceServerConfigurations;
        }

        public void Dispose()
        {
        }

        public override string ToString()
        {
            return string.Format("[Configured Ice Server Configuration Provider: Servers='{0}']", string.Join(", ", this.iceServerConfigurations.Select(s => s.ServerAddress)));
        }
    }
}

/*
 * Session configuration update carrying the ICE server list. The constructor asserts only that the
 * sequence is non-null, so an empty sequence is accepted and stored as given.
 */
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.SessionConfiguration
{
  public sealed class IceServerConfigurationsUpdate
    : ISessionConfigurationUpdate
  {
    public IceServerConfigurationsUpdate(IEnumerable<IceServerConfiguration> iceServerConfigurations)
    {
      AssertionHelper.NotNull(iceServerConfigurations, "iceServerConfigurations");

      this.IceServerConfigurations = iceServerConfigurations;
    }

    public IEnumerable<IceServerConfiguration> IceServerConfigurations { get; }
  }
}

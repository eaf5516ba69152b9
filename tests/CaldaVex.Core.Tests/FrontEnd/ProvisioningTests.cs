using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.FrontEnd.FoundationApi.Model;
using CaldaVex.Core.FrontEnd.FoundationApi.Provisioning;
using Xunit;

namespace CaldaVex.Core.Tests.FrontEnd
{
    public class ProvisioningTests
    {
        private readonly List<string> log = new List<string>();

        [Fact]
        public void AThrottleWithoutAgentsIsSkippedWhenAnAgentsThrottlesAreLookedUp()
        {
            var provisioning = new ProvisioningManager(
                AutoDouble.Create<IConfigurationRepository<AgentConfiguration>>(log),
                AutoDouble.Create<IConfigurationRepository<UserConfiguration>>(log),
                AutoDouble.Create<IConfigurationRepository<ThrottleConfiguration>>(log));
            provisioning.Initialise();
            provisioning.AddThrottle(new ThrottleConfiguration("no-agents"));
            provisioning.AddThrottle(new ThrottleConfiguration("messages", ProvisionedThrottleType.MessagesPerMinute, 5, new[] { "agent-1" }));

            var throttles = provisioning.GetThrottlesForAgent("agent-1").ToList();

            Assert.Equal("messages", Assert.Single(throttles).Id);
        }
    }
}

/*
 * Extends the legacy IConnector from the enclosing Connectors namespace with five settable
 * throttle policies. Only TargetedMessagePolicy is targeted; the other four share the untargeted
 * policy type.
 */
using CaldaVex.Core.Common.Throttling;

namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors.Throttling
{
    public interface IThrottlingConnector : IConnector
    {
        IUntargetedThrottlePolicy UntargetedMessagePolicy { get; set; }

        ITargetedThrottlePolicy TargetedMessagePolicy { get; set; }

        IUntargetedThrottlePolicy FileUploadPolicy { get; set; }

        IUntargetedThrottlePolicy JoinedGroupsPolicy { get; set; }

        IUntargetedThrottlePolicy UserPresenceSubscriptionsPolicy { get; set; }
    }
}

/*
 * Describes an agent whose three throttle policies (file upload, targeted messages, untargeted
 * messages) can be read as properties and replaced through asynchronous Begin/End pairs.
 */
using System;
using CaldaVex.Core.Common.Throttling;

namespace CaldaVex.Core.FrontEnd.Agent
{
    public interface IThrottleableAgent : IProvisionableAgent, IAgent
    {
        IUntargetedThrottlePolicy FileUploadThrottlePolicy { get; }

        ITargetedThrottlePolicy TargetedMessageThrottlePolicy { get; }

        IUntargetedThrottlePolicy UntargetedMessageThrottlePolicy { get; }

        IAsyncResult BeginSetUntargetedMessageThrottle(IUntargetedThrottlePolicy untargetedMessagePolicy, AsyncCallback callback, object state);

        void EndSetUntargetedMessageThrottles(IAsyncResult asyncResult);

        IAsyncResult BeginSetTargetedMessageThrottle(ITargetedThrottlePolicy targetedMessagePolicy, AsyncCallback callback, object state);

        void EndSetTargetedMessageThrottles(IAsyncResult asyncResult);

        /// <summary>
        /// Takes the same untargeted policy type as FileUploadThrottlePolicy. As with the other
        /// pairs, the IAsyncResult this returns is what the matching End method takes.
        /// </summary>
        IAsyncResult BeginSetTransferThrottles(IUntargetedThrottlePolicy fileUploadPolicy, AsyncCallback callback, object state);

        void EndSetTransferThrottles(IAsyncResult asyncResult);
    }
}

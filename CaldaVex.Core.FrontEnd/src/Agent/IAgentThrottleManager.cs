/*
 * Holds the throttle policies for file uploads and for targeted and untargeted messages, and is
 * disposable.
 */
using System;

using CaldaVex.Core.Common.Throttling;


namespace CaldaVex.Core.FrontEnd.Agent
{
	interface IAgentThrottleManager : IDisposable
	{
		IUntargetedThrottlePolicy FileUploadThrottlePolicy { get; set; }

		ITargetedThrottlePolicy TargetedMessageThrottlePolicy { get; set; }

		IUntargetedThrottlePolicy UntargetedMessageThrottlePolicy { get; set; }
	}
}

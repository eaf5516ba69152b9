/*
 * Wraps a UCMA RemotePresenceView and republishes its two events as wrapped events. The
 * constructor attaches to both UCMA events, and UnregisterEventHandlers detaches the same pair.
 * Each callback goes through executionContext.Run, converting the args with ToWrappedEventArgs and
 * raising the wrapper event via EventUtilities.SafeRaise. The Start methods return nothing, so
 * their results reach callers only through these events; TerminateAsync adapts the Begin/End
 * terminate pair to a Task.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Infrastructure.Ucma50.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;

#endregion

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.Presence
{
	using Ucma = Microsoft.Rtc.Collaboration.Presence;
	internal sealed class WrappedRemotePresenceView : IWrappedRemotePresenceView
	{
		private readonly Ucma.RemotePresenceView	remotePresenceView;
		private readonly IExecutionContext			executionContext;

		public WrappedRemotePresenceView(Ucma.RemotePresenceView remotePresenceView, IExecutionContext executionContext)
		{
			AssertionHelper.NotNull(remotePresenceView, "remotePresenceView");
			AssertionHelper.NotNull(executionContext, "executionContext");

			this.remotePresenceView = remotePresenceView;
			this.executionContext = executionContext;

			this.remotePresenceView.PresenceNotificationReceived += OnPresenceNotificationReceived;
			this.remotePresenceView.SubscriptionStateChanged += OnSubscriptionStateChanged;
		}

		#region IWrappedRemotePresenceView Members

		public event EventHandler<WrappedRemotePresentitiesNotificationEventArgs>	PresenceNotificationReceived;
		public event EventHandler<WrappedRemoteSubscriptionStateChangedEventArgs>	SubscriptionStateChanged;

		public void UnregisterEventHandlers()
		{
			remotePresenceView.PresenceNotificationReceived -= OnPresenceNotificationReceived;
			remotePresenceView.SubscriptionStateChanged -= OnSubscriptionStateChanged;
		}

		public void StartSubscribingToPresentities(IEnumerable<WrappedRemotePresentitySubscriptionTarget> targets)
		{
			AssertionHelper.NotNull(targets, "targets");

			// Each target is mapped to a UCMA target by its address URI; ToList forces the mapping
			// before the call, so a null target or address throws here.
			remotePresenceView.StartSubscribingToPresentities(targets.Select(t => new Ucma.RemotePresentitySubscriptionTarget(t.Address.Uri) {SubscriptionContext = t.SubscriptionContext != null ? new Ucma.RemoteSubscriptionContext() : null}).ToList());
		}

		public void StartUnsubscribingToPresentities(IEnumerable<string> uris)
		{
			AssertionHelper.NotNull(uris, "uris");

			// The URI sequence is handed to UCMA as given, without copying or checking its
			// entries.
			remotePresenceView.StartUnsubscribingToPresentities(uris);
		}

		public Task TerminateAsync()
		{
			// No exception wrapping is applied, so failures from BeginTerminate or EndTerminate
			// reach the caller as UCMA raises them.
			return Task.Factory.FromAsync(remotePresenceView.BeginTerminate, remotePresenceView.EndTerminate, null);
		}

		#endregion

		private void OnSubscriptionStateChanged(object sender, Ucma.RemoteSubscriptionStateChangedEventArgs remoteSubscriptionStateChangedEventArgs)
		{
			// Run passes the UCMA args back to the lambda, which converts them and raises
			// SubscriptionStateChanged.
			executionContext.Run(rssce => EventUtilities.SafeRaise(this, ref this.SubscriptionStateChanged, rssce.ToWrappedEventArgs()), remoteSubscriptionStateChangedEventArgs);
		}

		private void OnPresenceNotificationReceived(object sender, Ucma.RemotePresentitiesNotificationEventArgs remotePresentitiesNotificationEventArgs)
		{
			executionContext.Run(rpnea => EventUtilities.SafeRaise(this, ref this.PresenceNotificationReceived, rpnea.ToWrappedEventArgs()), remotePresentitiesNotificationEventArgs);
		}
	}
}

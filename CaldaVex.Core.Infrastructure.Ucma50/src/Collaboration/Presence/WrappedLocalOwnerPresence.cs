/*
 * Wraps a UCMA LocalOwnerPresence so callers can publish, delete and acknowledge through
 * Task-based methods and receive wrapped event args. The constructor subscribes to three UCMA
 * events, and UnregisterEventHandlers removes exactly those three; until it runs, the UCMA object
 * keeps a delegate to this wrapper. Each UCMA event is handed with its args to
 * executionContext.Run, whose callback converts them with ToWrappedEventArgs and raises the
 * matching event through EventUtilities.SafeRaise. Operations adapt Begin/End pairs with
 * Task.Factory.FromAsync inside ExceptionWrappingHelper.ExecuteAndWrapExceptionsAsync.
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
using CaldaVex.Core.Ucma.Wrappers.Utilities;

#endregion

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.Presence
{
	using Ucma = Microsoft.Rtc.Collaboration.Presence;
	internal sealed class WrappedLocalOwnerPresence : IWrappedLocalOwnerPresence
	{
		/// <summary>
		/// Every operation and event subscription goes through this instance, and being readonly
		/// guarantees UnregisterEventHandlers detaches from the same object the constructor
		/// attached to.
		/// </summary>
		private readonly Ucma.LocalOwnerPresence	localOwnerPresence;
		private readonly IExecutionContext			executionContext;

		public WrappedLocalOwnerPresence(Ucma.LocalOwnerPresence localOwnerPresence, IExecutionContext executionContext)
		{
			AssertionHelper.NotNull(localOwnerPresence, "localOwnerPresence");
			AssertionHelper.NotNull(executionContext, "executionContext");

			this.localOwnerPresence = localOwnerPresence;
			this.executionContext = executionContext;

			// The handlers attached here must stay in step with those removed in
			// UnregisterEventHandlers, or a subscription is left behind.
			this.localOwnerPresence.PresenceNotificationReceived += OnPresenceNotificationReceived;
			this.localOwnerPresence.SubscriptionStateChange += OnSubscriptionStateChanged;
			this.localOwnerPresence.SubscriberNotificationReceived += OnSubscriberNotificationReceived;
		}

		#region IWrappedLocalOwnerPresence Members

		/// <summary>
		/// The empty accessors discard every handler, so subscribers to this event are never
		/// called.
		/// </summary>
		public event EventHandler<WrappedCategoryNotificationReceivedEventArgs>		CategoryNotificationReceived	{ add { } remove { } }
		public event EventHandler<WrappedLocalPresentityNotificationEventArgs>		PresenceNotificationReceived;
		public event EventHandler<WrappedPresenceSubscriptionStateChangedEventArgs>	PresenceSubscriptionStateChanged;
		public event EventHandler<WrappedSubscriberNotificationEventArgs>			SubscriberNotificationReceived;

		public void UnregisterEventHandlers()
		{
			localOwnerPresence.PresenceNotificationReceived -= OnPresenceNotificationReceived;
			localOwnerPresence.SubscriptionStateChange -= OnSubscriptionStateChanged;
			localOwnerPresence.SubscriberNotificationReceived -= OnSubscriberNotificationReceived;
		}

		public async Task AcknowledgeSubscriberAsync(string subscriberId)
		{
			AssertionHelper.NotNull(subscriberId, "subscriberId");

			// subscriberId is bound as the Begin method's argument and is also passed as the async
			// state object.
			await ExceptionWrappingHelper.ExecuteAndWrapExceptionsAsync(() => Task.Factory.FromAsync(localOwnerPresence.BeginAcknowledgeSubscriber, localOwnerPresence.EndAcknowledgeSubscriber, subscriberId, subscriberId));
		}

		public async Task PublishPresenceAsync(IEnumerable<IWrappedPresenceCategoryWithMetadata> presenceCategories)
		{
			AssertionHelper.NotNull(presenceCategories, "presenceCategories");

			// Each wrapped category is rebuilt as a UCMA category whose payload is a
			// CustomPresenceCategory made from its name and CreateInnerDataXml, keeping instance
			// ID, container ID, expiry policy and Expires. ToList runs the projection before the
			// publish starts, so a null element throws here; an empty sequence is published as an
			// empty list.
			var presenceCategoriesToPublish = presenceCategories.Select(presenceCategory => new Ucma.PresenceCategoryWithMetaData(presenceCategory.InstanceId, presenceCategory.ContainerId, new Ucma.CustomPresenceCategory(presenceCategory.Name, presenceCategory.CreateInnerDataXml())) {ExpiryPolicy = presenceCategory.ExpiryPolicy.ToUcma(), Expires = presenceCategory.Expires}).ToList();

			await ExceptionWrappingHelper.ExecuteAndWrapExceptionsAsync(() => Task.Factory.FromAsync(localOwnerPresence.BeginPublishPresence, localOwnerPresence.EndPublishPresence, presenceCategoriesToPublish, null));
		}

		public async Task PublishPresenceNoteAsync(string userNote)
		{
			AssertionHelper.NotNull(userNote, "userNote");

			// Sent as a one-element collection through the same publish call, using UCMA's Note
			// category instead of custom XML.
			var presenceCategory = new System.Collections.ObjectModel.Collection<Ucma.PresenceCategory> { new Ucma.Note(userNote) };

			await ExceptionWrappingHelper.ExecuteAndWrapExceptionsAsync(() => Task.Factory.FromAsync(localOwnerPresence.BeginPublishPresence, localOwnerPresence.EndPublishPresence, presenceCategory, null));
		}

		public async Task DeletePresenceAsync(IEnumerable<IWrappedPresenceCategoryWithMetadata> presenceCategories)
		{
			AssertionHelper.NotNull(presenceCategories, "presenceCategories");

			// Built exactly as in PublishPresenceAsync, so the delete targets whatever instance
			// and container IDs the caller's categories carry.
			var presenceCategoriesToDelete = presenceCategories.Select(presenceCategory => new Ucma.PresenceCategoryWithMetaData(presenceCategory.InstanceId, presenceCategory.ContainerId, new Ucma.CustomPresenceCategory(presenceCategory.Name, presenceCategory.CreateInnerDataXml())) {ExpiryPolicy = presenceCategory.ExpiryPolicy.ToUcma(), Expires = presenceCategory.Expires}).ToList();

			await ExceptionWrappingHelper.ExecuteAndWrapExceptionsAsync(() => Task.Factory.FromAsync(localOwnerPresence.BeginDeletePresence, localOwnerPresence.EndDeletePresence, presenceCategoriesToDelete, null));
		}

		public Task SubscribeAsync()
		{
			// Always throws, whatever the state of the wrapper.
			throw new NotSupportedException("Manual subscription to local owner presence is not supported since the extended platform manages this automatically.");
		}

		#endregion

		#region Private Methods

		private void OnPresenceNotificationReceived(object sender, Ucma.LocalPresentityNotificationEventArgs localPresentityNotificationEventArgs)
		{
			// Run passes the UCMA args back to the lambda, which converts them before raising
			// PresenceNotificationReceived.
			executionContext.Run(snea => EventUtilities.SafeRaise(this, ref this.PresenceNotificationReceived, snea.ToWrappedEventArgs()), localPresentityNotificationEventArgs);
		}

		private void OnSubscriberNotificationReceived(object sender, Ucma.SubscriberNotificationEventArgs subscriberNotificationEventArgs)
		{
			executionContext.Run(RaiseSubscriberNotificationReceived, subscriberNotificationEventArgs);
		}

		private void OnSubscriptionStateChanged(object sender, Ucma.PresenceSubscriptionStateChangedEventArgs presenceSubscriptionStateChangedEventArgs)
		{
			executionContext.Run(psscea => EventUtilities.SafeRaise(this, ref this.PresenceSubscriptionStateChanged, psscea.ToWrappedEventArgs()), presenceSubscriptionStateChangedEventArgs);
		}

		#endregion

		private void RaiseSubscriberNotificationReceived(Ucma.SubscriberNotificationEventArgs snea) => EventUtilities.SafeRaise(this, ref SubscriberNotificationReceived, snea.ToWrappedEventArgs());
	}
}

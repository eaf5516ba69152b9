/*
 * Turns a subscription definition into subscriptions by expanding it with the inflator and handing
 * the resulting identifiers, with duplicates removed, to the subscription factory.
 */
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Screens;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription
{
	internal sealed class SubscriptionGenerator : ISubscriptionGenerator
	{
		private readonly ISubscriptionFactory subscriptionFactory;
		private readonly ISubscriptionDefinitionInflator subscriptionDefinitionInflator;

		public SubscriptionGenerator(ISubscriptionFactory subscriptionFactory, ISubscriptionDefinitionInflator subscriptionDefinitionInflator)
		{
			AssertionHelper.NotNull(subscriptionFactory, "subscriptionFactory");
			AssertionHelper.NotNull(subscriptionDefinitionInflator, "subscriptionDefinitionInflator");

			this.subscriptionFactory = subscriptionFactory;
			this.subscriptionDefinitionInflator = subscriptionDefinitionInflator;
		}

		public IEnumerable<ISubscription> GetSubscriptions(ISubscriptionDefinition subscriptionDefinition)
		{
			AssertionHelper.NotNull(subscriptionDefinition, "subscriptionDefinition");

			IEnumerable<SubscriptionIdentifier> subscriptionIdentifiers = this.subscriptionDefinitionInflator.InflateSubscriptionDefinition(subscriptionDefinition);
			// Distinct uses the identifiers' default equality and keeps first occurrences in
			// order, so equal identifiers from one definition reach the factory once; it is
			// deferred, so the inflated sequence is enumerated only when the factory iterates it.
			return this.subscriptionFactory.GetSubscriptions(subscriptionIdentifiers.Distinct());
		}
	}
}

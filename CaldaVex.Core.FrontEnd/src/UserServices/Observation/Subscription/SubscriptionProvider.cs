using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Screens;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription
{
    /// <summary>
    /// Owns the device's current subscription definitions and rebuilds the composite subscription
    /// whenever they change.
    /// </summary>
    internal sealed class SubscriptionProvider : ISubscriptionProvider
    {
        /// <summary>
        /// Gets the subscription generator to take <see cref="ISubscriptionDefinition"/>s to generate
        /// compatible <see cref="ISubscription"/> instances.
        /// </summary>
        private readonly ISubscriptionGenerator subscriptionGenerator;
        
        /// <summary>
        /// Gets or sets the session model.
        /// </summary>
        private readonly ISessionModel sessionModel;

        /// <summary>
        /// Gets or sets the user information manager.
        /// </summary>
        private readonly IUserInfoManager userInfoManager;

        /// <summary>
        /// Gets or sets the persistent response generator.
        /// </summary>
        private readonly IPersistentResponseGenerator persistentResponseGenerator;

        /// <summary>
        /// Gets or sets the device subscription policy.
        /// </summary>
        private readonly IDeviceSubscriptionPolicy deviceSubscriptionPolicy;
        
        /// <summary>
        /// Gets the current subscription definitions.
        /// </summary>
        private IEnumerable<ISubscriptionDefinition> currentSubscriptionDefinitions;
        
        /// <summary>
        /// Initializes a new <see cref="SubscriptionProvider"/> instance.
        /// </summary>
        /// <param name="subscriptionGenerator">A <see cref="subscriptionGenerator"/> instance.</param>
        /// <param name="deviceSubscriptionPolicy">A <see cref="IDeviceSubscriptionPolicy"/> instance.</param>
        /// <param name="sessionModel">A <see cref="ISessionModel"/> instance.</param>
        /// <param name="userInfoManager">A <see cref="IUserInfoManager"/> instance.</param>
        /// <param name="persistentResponseGenerator">A <see cref="IPersistentResponseGenerator"/> instance.</param>
        public SubscriptionProvider(
            ISubscriptionGenerator subscriptionGenerator,
            IDeviceSubscriptionPolicy deviceSubscriptionPolicy,
            ISessionModel sessionModel,
            IUserInfoManager userInfoManager,
            IPersistentResponseGenerator persistentResponseGenerator)
        {
            subscriptionGenerator.NotNull("subscriptionGenerator");
            deviceSubscriptionPolicy.NotNull("deviceSubscriptionPolicy");
            sessionModel.NotNull("sessionModel");
            userInfoManager.NotNull("userInfoManager");
            persistentResponseGenerator.NotNull("persistentResponseGenerator");

            this.subscriptionGenerator = subscriptionGenerator;
            this.deviceSubscriptionPolicy = deviceSubscriptionPolicy;
            this.sessionModel = sessionModel;
            this.userInfoManager = userInfoManager;
            this.persistentResponseGenerator = persistentResponseGenerator;

            // Copied into a new list so that later changes made by the policy to its initial
            // sequence do not alter this provider's state.
            currentSubscriptionDefinitions = new List<ISubscriptionDefinition>(
                deviceSubscriptionPolicy.InitialSubscriptionDefinitions);
            
            Logger.Verbose(
                "Initializing subscription provider from initial subscription definitions '{0}' from " + 
                "device subscription policy '{1}'.",
                string.Join(", ", this.currentSubscriptionDefinitions), this.deviceSubscriptionPolicy);
            
            // Builds a subscription at construction, so Subscription is set before any caller
            // reads it.
            ApplyCurrentSubscriptionDefinitions();
        }
        
        /// <summary>
        /// Gets the current subscription for the address space.
        /// </summary>
        public ISubscription Subscription { get; private set; }
        
        /// <summary>
        /// Updates the current subscription.
        /// </summary>
        /// <param name="update">A <see cref="SubscriptionUpdate"/>.</param>
        public void UpdateSubscription(SubscriptionUpdate update)
        {
            update.NotNull("update");
            
            // Clear replaces every definition with the added ones. Otherwise removed definitions
            // are dropped first and added ones appended, so a definition both removed and added
            // stays; for example {A,B} minus {B} plus {B,C} gives {A,B,C}.
            currentSubscriptionDefinitions = update.Clear ? update.Added : 
                currentSubscriptionDefinitions.Except(update.Removed).Concat(update.Added).Distinct();

            Logger.Verbose(
                "Generating new subscription batch from merged subscription definitions '{0}' and device " +
                "subscription policy '{1}'.",
                string.Join(", ", this.currentSubscriptionDefinitions), this.deviceSubscriptionPolicy);
            
            ApplyCurrentSubscriptionDefinitions();
        }

        private void ApplyCurrentSubscriptionDefinitions()
        {
            // ToList forces the generator to run once, so the same subscriptions are logged and
            // merged.
            var generatedSubscriptions = currentSubscriptionDefinitions
                .SelectMany(subscriptionGenerator.GetSubscriptions)
                .ToList();
            
            var globalSubscriptions = deviceSubscriptionPolicy.GetGlobalSubscriptions(sessionModel, userInfoManager,
                persistentResponseGenerator);

            // Global subscriptions come first, so when Distinct finds an equal generated
            // subscription it keeps the global instance.
            var mergedSubscriptions = globalSubscriptions.Concat(generatedSubscriptions).Distinct().ToList();
            
            Logger.Verbose(
                "Setting merged updated subscriptions from generated subscriptions '{0}' and global subscriptions " +
                "'{1}' as '{2}'.", string.Join(", ", generatedSubscriptions), string.Join(", ", globalSubscriptions), 
                string.Join(", ", mergedSubscriptions));
            
            // The policy decides how the merged subscriptions are combined; the result replaces
            // the previous Subscription outright.
            Subscription = deviceSubscriptionPolicy.GetCompositeSubscription(mergedSubscriptions, sessionModel,
                userInfoManager, persistentResponseGenerator);
        }
    }
}

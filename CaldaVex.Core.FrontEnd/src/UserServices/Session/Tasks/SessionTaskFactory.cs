/*
 * Builds the two session tasks that UserServicesSession.Reactivate runs in turn: activation onto a
 * new persistent connection, and the subscription change that follows when an update is supplied.
 * Each method only constructs its task; running it is up to the caller.
 */
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Scheduling.Tasks;
using CaldaVex.Core.FrontEnd.Compatibility.Connectors;
using CaldaVex.Core.FrontEnd.UserServices.Connection;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Screens;
using IConnector = CaldaVex.Core.FrontEnd.Compatibility.Connectors.IConnector;

namespace CaldaVex.Core.FrontEnd.UserServices.Session.Tasks
{
    internal sealed class SessionTaskFactory : ISessionTaskFactory
    {
        public ISchedulableTask CreateActivateSessionTask(
            IPersistentConnection persistentConnection, 
            ICoupledConnector<IConnector, Collaboration.Connectors.IConnector> connector, 
            IPersistentResponseManager responseManager,
            IPersistentResponseGenerator persistentResponseGenerator, 
            IObservationPoliciesManager observationPoliciesManager,
            ISessionModel sessionModel, 
            ISessionDelta sessionDelta,
            IPersistentConnectionMonitor persistentConnectionMonitor,
            ISynchronizationManager synchronizationManager,
            IObserverManager observerManager,
            bool revertDelta, 
            bool sendSynchronizationResponses, 
            long synchronizationId)
        {
            // Arguments are passed in the task constructor's order, which places the response
            // generator ahead of the policies manager, model and delta.
            return new ActivateSessionTask(persistentConnection, persistentResponseGenerator, observationPoliciesManager, sessionModel, sessionDelta, synchronizationManager, observerManager, revertDelta, sendSynchronizationResponses, synchronizationId);
        }

        /// <summary>
        /// Reactivate calls this only after the activation task has run and only when a
        /// subscription update was given. It passes the same synchronization ID to both tasks.
        /// </summary>
        public ISchedulableTask CreateChangeSubscriptionTask(
            ISubscriptionManager subscriptionManager, 
            SubscriptionUpdate subscriptionUpdate,
            ISessionModel sessionModel, 
            ISynchronizationManager synchronizationManager,
            ISubscriptionProvider subscriptionProvider,
            IPersistentResponseManager responseManager,
            long synchronizationId)
        {
            // Every argument is forwarded, in the order received, to the ChangeSubscriptionsTask
            // of the Observation namespace.
            return new Observation.ChangeSubscriptionsTask(subscriptionManager, subscriptionUpdate, sessionModel, synchronizationManager, subscriptionProvider, responseManager, synchronizationId);
        }
    }
}

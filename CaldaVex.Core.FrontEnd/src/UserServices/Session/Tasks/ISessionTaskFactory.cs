/*
 * Builds schedulable tasks for two session operations, activation over a persistent connection and
 * a change of subscription; every collaborator a task uses is passed in as an argument. The
 * connector pairs an IConnector with the collaboration IConnector, which is aliased as
 * CollaborationConnector to tell the two apart.
 */
using CaldaVex.Core.Common.Scheduling.Tasks;
using CaldaVex.Core.FrontEnd.Compatibility.Connectors;
using CaldaVex.Core.FrontEnd.UserServices.Connection;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Screens;
using CollaborationConnector = CaldaVex.Core.Collaboration.Connectors.IConnector;

namespace CaldaVex.Core.FrontEnd.UserServices.Session.Tasks
{
    internal interface ISessionTaskFactory
    {
        /// <summary>
        /// revertDelta and sendSynchronizationResponses are adjacent bools, so swapping them still
        /// compiles; the synchronization id comes last.
        /// </summary>
        ISchedulableTask CreateActivateSessionTask(IPersistentConnection persistentConnection, ICoupledConnector<IConnector, CollaborationConnector> connector,
            IPersistentResponseManager responseManager, IPersistentResponseGenerator persistentResponseGenerator,
            IObservationPoliciesManager observationPoliciesManager, ISessionModel sessionModel, ISessionDelta sessionDelta, 
            IPersistentConnectionMonitor persistentConnectionMonitor, ISynchronizationManager synchronizationManager, IObserverManager observerManager, bool revertDelta, bool sendSynchronizationResponses, long synchronizationId);

        /// <summary>
        /// Takes the subscription update with its synchronization and response managers and, like
        /// activation, ends with the synchronization id.
        /// </summary>
        ISchedulableTask CreateChangeSubscriptionTask(ISubscriptionManager subscriptionManager, SubscriptionUpdate subscriptionUpdate, ISessionModel sessionModel, ISynchronizationManager synchronizationManager, ISubscriptionProvider subscriptionProvider, IPersistentResponseManager responseManager, long synchronizationId);
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Rtc.Collaboration;
using Microsoft.Rtc.Collaboration.Presence;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Infrastructure.Ucma50.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration
{
    /// <summary>
    /// <see cref="WrappedLocalEndpointPresenceServices"/> class used to perform operations related to endpoint presence.
    /// </summary>
    internal abstract class WrappedLocalEndpointPresenceServices : IWrappedLocalEndpointPresenceServices
    {
        private readonly LocalEndpointPresenceServices localEndpointPresenceServices;
        private readonly IExecutionContext executionContext;

        /// <summary>
        /// Initializes a new instance of the <see cref="WrappedLocalEndpointPresenceServices"/> class.
        /// </summary>
        /// <param name="localEndpointPresenceServices">The local endpoint presence services.</param>
        /// <param name="executionContext">The execution context.</param>
        protected WrappedLocalEndpointPresenceServices(LocalEndpointPresenceServices localEndpointPresenceServices,
            IExecutionContext executionContext)
        {
            // Both dependencies are required. Every query goes through the inner services, and
            // every result callback runs through the context.
            AssertionHelper.NotNull(localEndpointPresenceServices, nameof(localEndpointPresenceServices));
            AssertionHelper.NotNull(executionContext, nameof(executionContext));

            this.localEndpointPresenceServices = localEndpointPresenceServices;
            this.executionContext = executionContext;
        }

        /// <summary>
        /// Initiates a presence query to a requested group of contacts using the synchronous call.
        /// </summary>
        /// <param name="targets">The collection of URIs of contacts for whom the status is requested.</param>
        /// <param name="categories">Collection of categories being requested by this presence subscription.</param>
        /// <param name="queryResultHandler">The delegate that specifies the  method that handles the related event.</param>
        /// <returns>
        /// A collection of presence information.
        /// </returns>
        public async Task<IEnumerable<WrappedRemotePresentityNotification>> PresenceQueryAsync(
            IEnumerable<string> targets,
            IEnumerable<string> categories,
            EventHandler<WrappedRemotePresentitiesNotificationEventArgs> queryResultHandler)
        {
            // Only the two collections are checked. A null queryResultHandler is allowed and means
            // no progress callbacks.
            AssertionHelper.NotNull(targets, nameof(targets));
            AssertionHelper.NotNull(categories, nameof(categories));

            // When no handler is given, null is passed to BeginPresenceQuery instead of an empty
            // lambda. Otherwise each notification batch is converted and raised in the execution
            // context, with this wrapper as the sender.
            EventHandler<RemotePresentitiesNotificationEventArgs> innerQueryResultHandler =
                queryResultHandler == null
                    ? (EventHandler<RemotePresentitiesNotificationEventArgs>) null
                    : (_, remotePresentitiesNotificationEventArgs) => executionContext.Run(
                        rpnes =>
                            queryResultHandler(
                                this,
                                rpnes.ToWrappedEventArgs()),
                        remotePresentitiesNotificationEventArgs);

            // The categories are copied into an array, so a deferred sequence is read once, when
            // the query starts. The final Select is lazy, so each notification is wrapped only as
            // the caller enumerates the results.
            return (await
                    ExceptionWrappingHelper
                        .ExecuteAndWrapExceptionsAsync(
                            () =>
                                Task<IEnumerable<RemotePresentityNotification>>.Factory
                                    .FromAsync(
                                        localEndpointPresenceServices.BeginPresenceQuery,
                                        localEndpointPresenceServices.EndPresenceQuery,
                                        targets,
                                        categories.ToArray(),
                                        innerQueryResultHandler,
                                        null)
                        ))
                .Select(notification => notification.ToWrapped());
        }
    }
}

/*
 * Runs a one-shot presence query for a set of users through the established local endpoint's
 * presence services, asking for the categories in UserMetadataCategories.Categories. Results are
 * reported as they arrive. Each notification batch received during the query goes to the base
 * ProcessNotifications, together with a user-ID selector, a metadata extractor backed by the
 * presence metadata resolver, a source-network selector and the caller's progress handler. When
 * the query completes, the returned notification set goes to ReportEmptyNotifications with the
 * same selectors. Query failures of three wrapped kinds are routed to base handlers along with the
 * requested IDs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;
using CaldaVex.Core.Ucma.Wrappers.Signaling;

namespace CaldaVex.Core.Ucma.Presence
{
    /// <summary>
    /// Represents a query strategy for querying user metadata from UCMA.
    /// </summary>
    internal sealed class UserMetadataQueryStrategy : BaseUserMetadataQueryStrategy
    {
        /// <summary>
        /// Resolver of metadata from a presence notification.
        /// </summary>
        private readonly IPresenceMetadataResolver extendedPresenceMetadataResolver;

        /// <summary>
        /// Initializes a new instance of the <see cref="UserMetadataQueryStrategy" /> class.
        /// </summary>
        /// <param name="localEndpointResolver">Resolves the relevant local endpoint dependency.</param>
        /// <param name="extendedPresenceMetadataResolver">Resolver of metadata from a presence notification.</param>
        public UserMetadataQueryStrategy(IEndpointResolver<IWrappedLocalEndpoint> localEndpointResolver, IPresenceMetadataResolver extendedPresenceMetadataResolver)
            : base(localEndpointResolver)
        {
            AssertionHelper.NotNull(extendedPresenceMetadataResolver, "extendedPresenceMetadataResolver");
            this.extendedPresenceMetadataResolver = extendedPresenceMetadataResolver;
        }

        /// <summary>
        /// Queries user metadata with the given user ID asynchronously.
        /// </summary>
        /// <returns>Promise to yield the queries result.</returns>
        /// <exception cref="ArgumentNullException">One or more required arguments is null.</exception>
        /// <exception cref="InvalidOperationException">The query strategy is unable to perform the request in the current state.</exception>
        /// <exception cref="PresencePublishSubscribeException">Raised if an error occurs when publishing or subscribing. See the inner exception for details.</exception>
        public override async Task QueryUserMetadataAsync(IEnumerable<string> userIds, IProgress<IEnumerable<UserMetadataQueryResult>> progressHandler)
        {
            AssertionHelper.NotNull(userIds, "userIds");
            AssertionHelper.NotNull(progressHandler, "progressHandler");
            // Checked before Dependency is touched, so an endpoint that is not yet established
            // fails fast with InvalidOperationException and no query starts.
            if (!this.LocalEndpointResolver.EndpointIsEstablished)
            {
                throw new InvalidOperationException("Cannot query user metadata as the endpoint is not established.");
            }

            try
            {
                // The lambda runs for each notification batch while the query is in flight, so
                // progress reaches the caller before this await finishes. The awaited value is the
                // notification collection the query returns at completion.
                IEnumerable<WrappedRemotePresentityNotification> notifications = await this.LocalEndpointResolver.Dependency.PresenceServices.PresenceQueryAsync(
                    userIds,
                    UserMetadataCategories.Categories,
                    (o, remotePresentitiesNotificationEventArgs) =>
                    {
                        IEnumerable<WrappedRemotePresentityNotification> remotePresentityNotifications = remotePresentitiesNotificationEventArgs.Notifications;
                        // User IDs here are the raw presentity URIs, without the private-chat
                        // normalization that the subscription manager applies.
                        Func<WrappedRemotePresentityNotification, string> getNotificationUserId = remotePresentityNotification => remotePresentityNotification.PresentityUri;
                        ProcessNotifications(
                            remotePresentityNotifications,
                            getNotificationUserId,
                            (userId, remotePresentityNotification) =>
                            {
                                WrappedContactCard contactCard = remotePresentityNotification.ContactCard;
                                WrappedNote personalNote = remotePresentityNotification.PersonalNote;
                                WrappedNote outOfOfficeNote = remotePresentityNotification.OutOfOfficeNote;
                                WrappedAggregatedPresenceState aggregatedPresenceState = remotePresentityNotification.AggregatedPresenceState;
                                IEnumerable<IWrappedPresenceCategoryWithMetadata> presenceCategories = remotePresentityNotification.PresenceCategories;
                                WrappedSourceNetwork sourceNetwork = remotePresentityNotification.SourceNetwork;
                                Logger.Verbose(
                                    "Handling metadata progress notification for user '{0}' by resolving metadata query result from {1}contact card, {2}out-of-office note, {3}aggregated presence state, source network '{4}' and {5}personal note.",
                                    userId,
                                    contactCard == null ? "no " : string.Empty,
                                    outOfOfficeNote == null ? "no " : string.Empty,
                                    aggregatedPresenceState == null ? "no " : string.Empty,
                                    sourceNetwork,
                                    personalNote == null ? "no " : string.Empty);
                                // The resolver gets the same arguments in the same order as the
                                // subscription path, so both paths turn a notification into
                                // metadata the same way.
                                return this.extendedPresenceMetadataResolver.ExtractMetadata(userId, contactCard, personalNote, outOfOfficeNote, sourceNetwork, aggregatedPresenceState, presenceCategories);
                            },
                            remotePresentityNotificationData => remotePresentityNotificationData.SourceNetwork,
                            progressHandler);
                    });
                // userIds and notifications are each enumerated here for the log, on top of the
                // enumerations the query itself performs.
                Logger.Verbose("Handling completion of operation to query presence for '{0}' users by inspecting and reporting of non-existent notifications of a total of '{1}' notificactions.", userIds.Count(), notifications.Count());
                // Runs only after the query succeeds, with the same URI and source-network
                // selectors and the same progress handler as the incremental path.
                this.ReportEmptyNotifications(
                    notifications,
                    remotePresentityNotification => remotePresentityNotification.PresentityUri,
                    remotePresentityNotificationData => remotePresentityNotificationData.SourceNetwork,
                    progressHandler);
            }
            catch (WrappedPublishSubscribeException e)
            {
                // The three catches cover the query and the reporting above. Each hands the
                // exception and the requested IDs to a base handler, and anything that handler
                // throws surfaces through the returned task.
                HandlePublishSubscribeException(e, userIds);
            }
            catch (InvalidOperationException e)
            {
                HandleInvalidOperationException(e, userIds);
            }
            catch (WrappedRealTimeException e)
            {
                HandleRealTimeException(e, userIds);
            }
        }
    }

}

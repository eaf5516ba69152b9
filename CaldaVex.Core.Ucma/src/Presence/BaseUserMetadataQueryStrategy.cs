using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Signaling;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;

namespace CaldaVex.Core.Ucma.Presence
{
	/// <summary>
	/// Provides the core functionality for UCMA-based user metadata query strategies.
	/// </summary>
	internal abstract class BaseUserMetadataQueryStrategy : IUserMetadataQueryStrategy
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="BaseUserMetadataQueryStrategy" /> class.
		/// </summary>
		/// <param name="localEndpointResolver">The object that acts as a resolver of the local endpoint.</param>
		/// <exception cref="ArgumentNullException">
		/// The <paramref name="localEndpointResolver"/> is <see langword="null" />.
		/// </exception>
		protected BaseUserMetadataQueryStrategy(IEndpointResolver<IWrappedLocalEndpoint> localEndpointResolver)
		{
			AssertionHelper.NotNull(localEndpointResolver, nameof(localEndpointResolver));

			LocalEndpointResolver = localEndpointResolver;
		}

		/// <summary>
		/// Gets the endpoint resolver providing an instance of <see cref="IWrappedLocalEndpoint"/>.
		/// </summary>
		protected IEndpointResolver<IWrappedLocalEndpoint> LocalEndpointResolver { get; }

		/// <summary>
		/// Gathers the user metadata for the given user IDs and updates the progress handler as responses arrive.
		/// </summary>
		/// <param name="userIds">
		/// The user IDs of the users for which to gather user metadata using the supplied strategy parameters.
		/// </param>
		/// <param name="progressHandler">
		/// The handler used to report partial progress results as user metadata is progressively gathered.
		/// The results are provided as a collection per message received from the remote to allow for batch processing.
		/// </param>
		/// <returns>
		/// The task representing the asynchronous operation.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// The <paramref name="userIds"/> and/or <paramref name="progressHandler"/> is <see langword="null" />.
		/// </exception>
		/// <exception cref="InvalidOperationException">
		/// The given presence subscription settings or strategy parameters are invalid.
		/// </exception>
		/// <exception cref="GetUserMetadataException">
		/// The retrieval of the given user's metadata failed completely.
		/// </exception>
		public abstract Task QueryUserMetadataAsync(
			IEnumerable<string> userIds, IProgress<IEnumerable<UserMetadataQueryResult>> progressHandler);

		/// <summary>
		/// Handles a publish-subscribe exception thrown during notification user metadata query.
		/// </summary>
		/// <param name="publishSubscribeException">The <see cref="WrappedPublishSubscribeException" />.</param>
		/// <param name="userIds">The user IDs of the users for which to gather user metadata.</param>
		/// <exception cref="ArgumentNullException">
		/// The <paramref name="publishSubscribeException"/> and/or <paramref name="userIds"/>
		/// is <see langword="null" />.
		/// </exception>
		/// <exception cref="GetUserMetadataException">
		/// Always.
		/// </exception>
		protected static void HandlePublishSubscribeException(
			WrappedPublishSubscribeException publishSubscribeException, IEnumerable<string> userIds)
		{
			AssertionHelper.NotNull(publishSubscribeException, nameof(publishSubscribeException));
			AssertionHelper.NotNull(userIds, nameof(userIds));

			// Publish-subscribe failures are reported as retryable, unlike real-time failures
			// below.
			throw new GetUserMetadataException(String.Format(
				"Failed to get user metadata for '{0}' users. See the inner exception for details.", userIds.Count()),
				publishSubscribeException, GetUserMetadataFailureReason.SubscriptionFailed);
		}

		/// <summary>
		/// Handles an invalid operation exception thrown if the strategy is used in an invalid state.
		/// </summary>
		/// <param name="invalidOperationException">The <see cref="InvalidOperationException" />.</param>
		/// <param name="userIds">The user IDs of the users for which to gather user metadata.</param>
		/// <exception cref="ArgumentNullException">
		/// The <paramref name="invalidOperationException"/> and/or <paramref name="userIds"/>
		/// is <see langword="null" />.
		/// </exception>
		/// <exception cref="InvalidOperationException">
		/// Always.
		/// </exception>
		protected static void HandleInvalidOperationException(
			InvalidOperationException invalidOperationException, IEnumerable<string> userIds)
		{
			AssertionHelper.NotNull(invalidOperationException, nameof(invalidOperationException));
			AssertionHelper.NotNull(userIds, nameof(userIds));

			// Rewrapped with the same type so callers keep the InvalidOperationException contract
			// while gaining the user count in the message.
			throw new InvalidOperationException(
				String.Format("Failed to get user metadata for '{0}' users in the current state. See the inner " +
				              "exception for details.", userIds.Count()), invalidOperationException);
		}

		/// <summary>
		/// Handles a real-time exception thrown during notification user metadata query.
		/// </summary>
		/// <param name="realTimeException">The <see cref="WrappedRealTimeException" />.</param>
		/// <param name="userIds">The user IDs of the users for which to gather user metadata.</param>
		/// <exception cref="ArgumentNullException">
		/// The <paramref name="realTimeException"/> and/or <paramref name="userIds"/>
		/// is <see langword="null" />.
		/// </exception>
		/// <exception cref="GetUserMetadataException">
		/// Always.
		/// </exception>
		protected static void HandleRealTimeException(
			WrappedRealTimeException realTimeException, IEnumerable<string> userIds)
		{
			AssertionHelper.NotNull(realTimeException, nameof(realTimeException));
			AssertionHelper.NotNull(userIds, nameof(userIds));

			// Real-time failures are reported as not worth retrying.
			throw new GetUserMetadataException(String.Format(
				"Failed to get user metadata for '{0}' users. See the inner exception for details.", userIds.Count()),
				realTimeException, GetUserMetadataFailureReason.Unknown);
		}

		/// <summary>
		/// Processes notifications containing enumerable presence status by extracting metadata and reporting progress.
		/// </summary>
		/// <typeparam name="TNotification">The type of notification to process.</typeparam>
		/// <param name="notifications">The notifications to process.</param>
		/// <param name="userIdSelector">The function used to select a user ID from a notification.</param>
		/// <param name="userMetadataUpdateExtractor">
		/// The function used to select a collection of <see cref="IUserMetadata"/> objects from a notification.
		/// </param>
		/// <param name="sourceNetworkSelector">
		/// The function used to determine the source network from a notification.
		/// </param>
		/// <param name="progressHandler">
		/// The progress handler used to report progress of query operation.
		/// </param>
		protected static void ProcessNotifications<TNotification>(IEnumerable<TNotification> notifications,
			Func<TNotification, string> userIdSelector,
			Func<string, TNotification, IEnumerable<IUserMetadata>> userMetadataUpdateExtractor,
			Func<TNotification, WrappedSourceNetwork> sourceNetworkSelector,
			IProgress<IEnumerable<UserMetadataQueryResult>> progressHandler)
		{
			AssertionHelper.NotNull(notifications, nameof(notifications));
			AssertionHelper.NotNull(userIdSelector, nameof(userIdSelector));
			AssertionHelper.NotNull(userMetadataUpdateExtractor, nameof(userMetadataUpdateExtractor));
			AssertionHelper.NotNull(sourceNetworkSelector, nameof(sourceNetworkSelector));
			AssertionHelper.NotNull(progressHandler, nameof(progressHandler));

			Logger.Verbose("Handling metadata progress notification of size '{0}' by extracting metadata.",
			               notifications.Count());

			// Each user ID is normalized and validated before use, so the extractor and the result
			// both see the normalized form.
			var metadataChanges = notifications.Select(notification =>
			{
				var userId = ChatIdHelper.NormalizeAndValidate(userIdSelector(notification), ChatType.Private);
				var userMetadataUpdates = userMetadataUpdateExtractor(userId, notification);
				// A notification with source network None makes GetRemoteUserStatus throw, so such
				// notifications are expected to go through ReportEmptyNotifications instead.
				var remoteUserStatus = GetRemoteUserStatus(sourceNetworkSelector(notification));

				return new UserMetadataQueryResult(userId, remoteUserStatus, userMetadataUpdates);
			}).ToList();

			Logger.Verbose("Reporting metadata retrieval progress with extracted metadata results '{0}'.",
			               String.Join(", ", metadataChanges));

			// All results from one batch of notifications are reported together as a single
			// progress update.
			progressHandler.Report(metadataChanges);
		}

		/// <summary>
		/// Reports empty notifications for notifications that didn't return any presence status (which means there are
		/// no publications on record for the presentity).
		/// </summary>
		/// <typeparam name="TNotification">The type of notification to report empty notifications for.</typeparam>
		/// <param name="notifications">The notifications to process empty notifications from.</param>
		/// <param name="userIdSelector">The function used to select a user ID from a notification.</param>
		/// <param name="sourceNetworkSelector">
		/// The function used to determine the source network from a notification.
		/// </param>
		/// <param name="progressHandler">
		/// The progress handler used to report progress of query operation.
		/// </param>
		protected  void ReportEmptyNotifications<TNotification>(IEnumerable<TNotification> notifications,
			Func<TNotification, string> userIdSelector, Func<TNotification, WrappedSourceNetwork> sourceNetworkSelector,
			IProgress<IEnumerable<UserMetadataQueryResult>> progressHandler)
		{
			AssertionHelper.NotNull(notifications, nameof(notifications));
			AssertionHelper.NotNull(userIdSelector, nameof(userIdSelector));
			AssertionHelper.NotNull(sourceNetworkSelector, nameof(sourceNetworkSelector));
			AssertionHelper.NotNull(progressHandler, nameof(progressHandler));

			// Needs an established endpoint; Dependency is dereferenced without a null check.
			var localSipDomain = LocalEndpointResolver.Dependency.DefaultDomain;

			// Source network None marks a presentity with no publications on record.
			var nonExistingUsersChanges = notifications
				.Where(notification => sourceNetworkSelector(notification) == WrappedSourceNetwork.None)
				.Select(notification =>
				{
					var userId = ChatIdHelper.NormalizeAndValidate(userIdSelector(notification), ChatType.Private);
					// Users in the local SIP domain with no publications are treated as missing
					// from the directory; users in other domains are reported as not found.
					var remoteUserStatus = ChatIdHelper.IsFromDomain(userId, localSipDomain)
						? RemoteUserStatus.NonExistent
						: RemoteUserStatus.External;

					return new UserMetadataQueryResult(userId, remoteUserStatus, Enumerable.Empty<IUserMetadata>());
				})
				.ToList();

			// An empty batch is never reported, so the progress handler is not called with no
			// results.
			if (!nonExistingUsersChanges.Any())
			{
				Logger.Verbose("Skipping reporting metadata retrieval process for non-existent users as all " +
				               "'{0}' notifications represents existent users.", notifications.Count());

				return;
			}

			Logger.Verbose("Reporting metadata retrieval process '{0}' non-existent user notifications of a total of " +
			               "'{1}'.", String.Join(", ", nonExistingUsersChanges), notifications.Count());

			progressHandler.Report(nonExistingUsersChanges);
		}

		/// <summary>
		/// Gets the corresponding <see cref="RemoteUserStatus"/> value from the specified source network value.
		/// </summary>
		/// <param name="sourceNetwork">The source network value to map to a corresponding remote user status value.</param>
		/// <returns>
		/// The corresponding <see cref="RemoteUserStatus"/> value.
		/// </returns>
		/// <exception cref="ArgumentException">
		/// The <paramref name="sourceNetwork"/> was an unknown value.
		/// </exception>
		private static RemoteUserStatus GetRemoteUserStatus(WrappedSourceNetwork sourceNetwork)
		{
			switch (sourceNetwork)
			{
				// Anonymous, federated and everyone sources all map to External.
				case WrappedSourceNetwork.PublicCloud:
				case WrappedSourceNetwork.Federated:
				case WrappedSourceNetwork.Everyone:
					return RemoteUserStatus.External;

				case WrappedSourceNetwork.SameEnterprise:
					return RemoteUserStatus.Internal;
			}

			// None and any other unlisted value end here.
			throw new ArgumentException(String.Format("Cannot determine remote user status from unknown source " +
			                                          "network '{0}'.", sourceNetwork), nameof(sourceNetwork));
		}
	}
}

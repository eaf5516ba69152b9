/*
 * Fetches metadata for a set of user IDs in stages and reports each user's result or error as it
 * arrives, using the incremental base class. DoProcess first validates the IDs through
 * ProcessUserIds and reports invalid ones as errors. It then runs the query strategy and splits
 * each progress batch four ways: plain metadata is added at once, augmentable metadata is
 * augmented asynchronously, missing users become errors, and external users are collected for a
 * second phase. That phase asks the provider for the external users, and OnExternalUserProgress
 * shrinks the shared unresolved list, so a failure reports errors only for users still pending.
 * Every result for the same user is combined through MergeMetadataResults.
 */
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Common;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CaldaVex.Core.Ucma.Presence
{
	/// <summary>
	/// Keys are the caller's user IDs and values are metadata updates; each key ends with a value,
	/// an error, or a merge of several values.
	/// </summary>
	internal sealed class GetUserMetadataAsyncOperation : AbstractIncrementalAsyncOperation<string, IUserMetadataUpdate>
	{
		private readonly IEnumerable<string> userIds;
		private readonly IUserMetadataQueryStrategy userMetadataQueryStrategy;
		private readonly IExternalUserMetadataProvider externalUserMetadataProvider;
		private readonly IUserMetadataMerger userMetadataMerger;
		private readonly IUserMetadataAugmenter userMetadataAugmenter;
		/// <summary>
		/// Null until the external phase starts; it holds the external IDs that have neither a
		/// result nor an error yet, so a failed fetch reports errors only for these.
		/// </summary>
		private ConcurrentList<string> unresolvedExternalUserIds;

		public GetUserMetadataAsyncOperation(IEnumerable<string> userIds, IUserMetadataQueryStrategy userMetadataQueryStrategy, IExternalUserMetadataProvider externalUserMetadataProvider, IUserMetadataMerger userMetadataMerger, IUserMetadataAugmenter userMetadataAugmenter, IProgress<QueryProgressNotification<string, IUserMetadataUpdate>> progressHandler) : base(progressHandler)
		{
			AssertionHelper.NotNull(userIds, "userIds");
			AssertionHelper.NotNull(userMetadataQueryStrategy, "userMetadataQueryStrategy");
			AssertionHelper.NotNull(externalUserMetadataProvider, "externalUserMetadataProvider");
			AssertionHelper.NotNull(userMetadataMerger, "userMetadataMerger");
			AssertionHelper.NotNull(userMetadataAugmenter, "userMetadataAugmenter");

			this.userIds = userIds;
			this.userMetadataQueryStrategy = userMetadataQueryStrategy;
			this.externalUserMetadataProvider = externalUserMetadataProvider;
			this.userMetadataMerger = userMetadataMerger;
			this.userMetadataAugmenter = userMetadataAugmenter;
		}

		/// <summary>
		/// Finishes the operation either by calling Complete or, when the query throws one of the
		/// caught exception types, by calling CompleteWithException.
		/// </summary>
		protected override async void DoProcess()
		{
			Logger.Verbose("Beginning operation to fetch user metadata for '{0}' users by validating given user IDs.", this.userIds.Count());

			// Holds normalized IDs for the valid input only; invalid IDs were already reported as
			// errors inside ProcessUserIds.
			IEnumerable<string> chatIds = this.ProcessUserIds();
			// An empty input or an input where every ID is invalid completes without querying, and
			// any invalid-ID errors are already recorded.
			if (!chatIds.Any())
			{
				Logger.Verbose("Completing operation to get user metadata immediately as there are no valid user IDs requested:", string.Join(",", this.userIds));
				this.Complete();
				return;
			}

			// Filled inside the progress callback and read only after the query and all
			// augmentation tasks have been awaited; the same user may be added by more than one
			// notification.
			List<string> externalUsers = new List<string>();
			// Augmentation started from the progress callback; awaited before the operation completes.
			List<Task> augmentationTasks = new List<Task>();

			try
			{
				Logger.Verbose("Querying for '{0}' user presence states as first part of metadata fetch for '{1}' total users.", chatIds.Count(), this.userIds.Count());

				// First we need to get the presence state
				await this.userMetadataQueryStrategy.QueryUserMetadataAsync(chatIds, new SynchronousProgress<IEnumerable<UserMetadataQueryResult>>((queryResults) =>
				{
					Logger.Verbose("Processing progress notification of '{0}' user query results.", queryResults.Count());
					IDictionary<string, IUserMetadataUpdate> result = new Dictionary<string, IUserMetadataUpdate>();
					IDictionary<string, IEnumerable<IUserMetadata>> augmentableMetadata = new Dictionary<string, IEnumerable<IUserMetadata>>();
					List<string> notFoundUsers = new List<string>();

					// Check for non-existing users
					foreach (UserMetadataQueryResult queryResult in queryResults)
					{
						string userId = queryResult.UserId;
						// A nonexistent user gets an error and nothing else, even if the result
						// carries metadata.
						if (queryResult.UserStatus == RemoteUserStatus.NonExistent)
						{
							notFoundUsers.Add(userId);
							continue;
						}

						// Handle external users
						if (queryResult.UserStatus == RemoteUserStatus.External)
						{
							Logger.Verbose("Marking user '{0}' as external from query presence notification.", userId);
							// No continue here, so any metadata the query returned for an external
							// user is still added now, and the external provider's data is merged
							// in later.
							externalUsers.Add(userId);
						}

						if (!queryResult.Metadata.Any())
						{
							Logger.Verbose("Ignoring retrieved metadata for user '{0}' as the metadata is empty.", userId);
							continue;
						}

						Logger.Verbose("Marking retrieved metadata '{0}' for user '{1}' for adding as the metadata is not empty.", string.Join(", ", queryResult.Metadata), userId);

						// Metadata of external users is never augmented, so all of it goes to the
						// non-augmentable part. For example, metadata {A, B} where the augmenter
						// selects B gives A added at once and B augmented. ToList keeps the
						// augmenter from running again on each later enumeration.
						IEnumerable<IUserMetadata> augmentableMetadataEntries = queryResult.UserStatus != RemoteUserStatus.External ? this.userMetadataAugmenter.GetAugmentableMetadata(queryResult.Metadata).ToList() : Enumerable.Empty<IUserMetadata>();
						List<IUserMetadata> nonAugmentableMetadata = queryResult.Metadata.Except(augmentableMetadataEntries).ToList();

						if (nonAugmentableMetadata.Any())
						{
							result.Add(userId, new UserMetadataUpdate(userId, nonAugmentableMetadata));
						}

						if (augmentableMetadataEntries.Any())
						{
							augmentableMetadata.Add(userId, augmentableMetadataEntries);
						}
					}

					if (result.Any())
					{
						Logger.Verbose("Adding fetched user metadata results for '{0}' users.", result.Count);
						// MergeMetadataResults combines this entry with any earlier one for the
						// same user, for example from an earlier notification or from the
						// augmented part added later.
						this.AddResults(result, MergeMetadataResults);
					}

					if (augmentableMetadata.Any())
					{
						Logger.Verbose("Augmenting and adding fetched user metadata results for '{0}' users.", augmentableMetadata.Count);

						// Invoked at once below; it runs synchronously up to its first await that
						// does not complete, and its task is kept so DoProcess can await it before
						// the external phase.
						Func<Task> augmentAndAddAsync = async () =>
						{
							IDictionary<string, IUserMetadataUpdate> augmentableMetadataUpdatesByUserId = new Dictionary<string, IUserMetadataUpdate>();
							IDictionary<string, Exception> augmentationErrors = new Dictionary<string, Exception>();
							foreach (KeyValuePair<string, IEnumerable<IUserMetadata>> kvp in augmentableMetadata)
							{
								string userId = kvp.Key;
								// Awaited one user at a time; results for
								// augmented users are held back until every user in this notification
								// has been augmented.
								try
								{
									IEnumerable<IUserMetadata> augmentedMetadata = await this.userMetadataAugmenter.AugmentUserMetadataAsync(kvp.Value, userId);
									augmentableMetadataUpdatesByUserId.Add(userId, new UserMetadataUpdate(userId, augmentedMetadata));
								}
								catch (Exception ex)
								{
									// A failure for one user becomes that user's error instead of
									// an exception, so the other users in the batch are still
									// augmented and the task itself does not fail.
									augmentationErrors.Add(userId, ex);
								}
							}

							// Holds back augmented results until the whole batch is done, then
							// merges them with the plain metadata already added for the same
							// users.
							this.AddResults(augmentableMetadataUpdatesByUserId, MergeMetadataResults);
							if (augmentationErrors.Count > 0)
							{
								this.AddErrors(augmentationErrors);
							}
						};
						augmentationTasks.Add(augmentAndAddAsync());
					}

					Logger.Verbose("Adding fetched user metadata errors for '{0}' not found users.", notFoundUsers.Count);

					// Each missing user gets its own exception with reason UserNonExistent; the
					// message also mentions a timeout because the query reports both cases with
					// the same status.
					this.AddErrors(notFoundUsers.Select(userId => new KeyValuePair<string, Exception>(userId, new GetUserMetadataException("Cannot retrieve user metadata as either the query timed out or the user does not exist.", null, GetUserMetadataFailureReason.UserNonExistent))).ToList());
				}));
				// Awaited after the query so augmented results and errors are all added before the
				// external phase and before Complete.
				await Task.WhenAll(augmentationTasks);
			}
			catch (GetUserMetadataException ex)
			{
				this.CompleteWithException(ex);
				return;
			}
			catch (InvalidOperationException ex)
			{
				this.CompleteWithException(ex);
				return;
			}
			catch (ArgumentException ex)
			{
				// Wrapped so that callers see a message about invalid user IDs, with the original
				// exception kept as the inner exception.
				this.CompleteWithException(new ArgumentException("Failed to get user metadata as invalid user IDs were specified. See the inner exception for details.", ex));
				return;
			}

			// The external phase starts only after the whole presence query has finished, so
			// externalUsers is complete at this point.
			if (externalUsers.Any())
			{
				Logger.Verbose("Getting '{0}' external updates as final part of metadata fetch for '{1}' total users.", externalUsers.Count, this.userIds.Count());
				await this.SafeGetExternalUserMetadataAsync(externalUsers);
				Logger.Verbose("Completing metadata fetch for '{0}' total users as the operation to fetch metadata for '{1}' external users has completed.", this.userIds.Count(), externalUsers.Count);
			}
			else
			{
				Logger.Verbose("Immediately completing metadata fetch for '{0}' total users as no external users were detected.", this.userIds.Count());
			}

			this.Complete();
		}

		private async Task SafeGetExternalUserMetadataAsync(IEnumerable<string> externalUserIds)
		{
			AssertionHelper.NotNull(externalUserIds, "externalUserIds");
			// Distinct removes users reported as external by more than one notification, so each
			// ID appears once in the unresolved list and as a dictionary key later.
			externalUserIds = externalUserIds.Distinct().ToArray();
			// Must be set before the provider call, because progress callbacks remove IDs from
			// this list as soon as they arrive.
			this.unresolvedExternalUserIds = new ConcurrentList<string>(externalUserIds);

			try
			{
				await this.externalUserMetadataProvider.GetExternalUserMetadataAsync(externalUserIds, new SynchronousProgress<QueryProgressNotification<string, IUserMetadataUpdate>>(this.OnExternalUserProgress));
			}
			catch (TimeoutException timeoutException)
			{
				Logger.Verbose("Handling timeout from external user metadata fetch by completing all '{0}' pending users with exception.", this.unresolvedExternalUserIds.Count);
				// Each pending user gets its own exception wrapping the timeout; users already
				// reported through progress keep their results.
				this.ResolveAllExternalUserIdsWithException(id => new GetUserMetadataException("Failed to get user metadata for user '" + id + "' as the operation timed out. See the inner exception for details.", timeoutException, GetUserMetadataFailureReason.UserNonExistent));
			}
			catch (GetUserMetadataException getUserMetadataException)
			{
				Logger.Verbose("Handling failure of external user metadata fetch by completing all '{0}' pending users with exception.", this.unresolvedExternalUserIds.Count);
				// The same exception instance is reported for every pending user.
				this.ResolveAllExternalUserIdsWithException(id => getUserMetadataException);
			}
			catch (OperationCanceledException)
			{
				Logger.Verbose("Handling cancellation of external user metadata fetch by completing all '{0}' pending users with exception.", this.unresolvedExternalUserIds.Count);
				// A new exception is created per user, and the original cancellation is not kept
				// as an inner exception.
				this.ResolveAllExternalUserIdsWithException(id => new OperationCanceledException("Failed to get user metadata as the operation was canceled."));
			}
			catch (InvalidOperationException invalidOperationException)
			{
				Logger.Verbose("Handling invalid operation during external user metadata fetch by completing all '{0}' pending users with exception.", this.unresolvedExternalUserIds.Count);
				this.ResolveAllExternalUserIdsWithException(id => new InvalidOperationException("Failed to get user metadata as the operation is invalid at this time. See the inner exception for details.", invalidOperationException));
			}
		}

		private void ResolveAllExternalUserIdsWithException(Func<string, Exception> exceptionFactory)
		{
			AssertionHelper.NotNull(exceptionFactory, "exceptionFactory");

			// Built from a snapshot so that removals from progress callbacks do not change the
			// list while it is being read. Example: external {x, y, z}, x reported before a
			// timeout, gives errors for y and z only.
			IDictionary<string, Exception> pendingExternalErrors = this.unresolvedExternalUserIds.ShallowCopy().ToDictionary(id => id, exceptionFactory);
			this.AddErrors(pendingExternalErrors);
		}

		private void OnExternalUserProgress(QueryProgressNotification<string, IUserMetadataUpdate> queryProgressNotification)
		{
			IReadOnlyDictionary<string, IUserMetadataUpdate> metadataUpdates = queryProgressNotification.Values;
			IReadOnlyDictionary<string, Exception> metadataUpdateErrors = queryProgressNotification.Errors;

			Logger.Verbose("Handling external user metadata query progress notification with '{0}' results and '{1}' errors.", metadataUpdates.Count, metadataUpdateErrors.Count);

			// A user counts as resolved whether it got a value or an error; RemoveIfExist
			// tolerates IDs that are not in the list.
			foreach (string id in queryProgressNotification.Values.Keys.Concat(queryProgressNotification.Errors.Keys))
			{
				this.unresolvedExternalUserIds.RemoveIfExist(id);
			}

			if (metadataUpdates.Count > 0)
			{
				Logger.Verbose("Adding '{0}' external metadata results as part of metadata query for '{1}' total users. There will now be '{2}' users now waiting on external notifications.", metadataUpdates.Count, this.userIds.Count(), this.unresolvedExternalUserIds.Count);
				// Merged with any metadata the presence query already added for the same external
				// user.
				this.AddResults(metadataUpdates, MergeMetadataResults);
			}

			if (metadataUpdateErrors.Count > 0)
			{
				Logger.Verbose("Adding '{0}' external metadata errors as part of metadata query for '{1}' total users. There will now be '{2}' users now waiting on external notifications.", metadataUpdateErrors.Count, this.userIds.Count(), this.unresolvedExternalUserIds.Count);
				this.AddErrors(metadataUpdateErrors);
			}
		}

		/// <summary>
		/// Normalizes each ID as a private-chat ID and records an InvalidUserId error for each one
		/// that fails validation; valid IDs are returned in input order, duplicates included.
		/// </summary>
		private IEnumerable<string> ProcessUserIds()
		{
			List<string> chatIds = new List<string>();
			Dictionary<string, Exception> invalidGetUserMetadataResults = new Dictionary<string, Exception>();
			foreach (string userId in this.userIds)
			{
				try
				{
					chatIds.Add(ChatIdHelper.NormalizeAndValidate(userId, ChatType.Private));
				}
				catch (ArgumentException ex)
				{
					Logger.Verbose("Marking result of retrieving user metadata for user '{0}' out of a total of '{1}' as failed as the user ID is invalid.", userId, this.userIds.Count());
					invalidGetUserMetadataResults.Add(userId, new GetUserMetadataException("Cannot get user metadata for user '" + userId + "' as the ID is invalid. See the inner exception for details.", ex, GetUserMetadataFailureReason.InvalidUserId));
				}
			}

			if (invalidGetUserMetadataResults.Count > 0)
			{
				Logger.Verbose("Adding '{0}' invalid user ID errors out of a total of '{1}' for user metadata fetch.", invalidGetUserMetadataResults.Count, this.userIds.Count());
				this.AddErrors(invalidGetUserMetadataResults);
			}
			else
			{
				Logger.Verbose("Skipping adding invalid user ID errors for user metadata fetch as all '{0}' are valid.", this.userIds.Count());
			}

			return chatIds;
		}

		/// <summary>
		/// Resolves two entries for the same user: a value beats an error, two errors keep the
		/// existing one, and two values are combined by the merger. Example: existing {A} and new
		/// {B} give a new update holding the merger's result for {A} and {B}.
		/// </summary>
		private ValueOrError<IUserMetadataUpdate> MergeMetadataResults(string userId, ValueOrError<IUserMetadataUpdate> existingMetadataUpdate, ValueOrError<IUserMetadataUpdate> newMetadataUpdate)
		{
			AssertionHelper.NotNull(userId, "userId");
			AssertionHelper.NotNull(existingMetadataUpdate, "existingMetadataUpdate");
			AssertionHelper.NotNull(newMetadataUpdate, "newMetadataUpdate");

			if (existingMetadataUpdate.HasValue != newMetadataUpdate.HasValue)
			{
				return newMetadataUpdate.HasValue
					? newMetadataUpdate
					: existingMetadataUpdate;
			}

			// Either both are values, or both are errors.
			if (!existingMetadataUpdate.HasValue)
			{
				// Both are errors here, so the first error reported for the user is kept and the
				// new one is dropped.
				return existingMetadataUpdate;
			}

			// Everything is good, we can merge
			IEnumerable<IUserMetadata> mergedMetadata = this.userMetadataMerger.MergeMetadata(existingMetadataUpdate.Value.Metadata, newMetadataUpdate.Value.Metadata);
			return new ValueOrError<IUserMetadataUpdate>(new UserMetadataUpdate(userId, mergedMetadata));
		}
	}
}

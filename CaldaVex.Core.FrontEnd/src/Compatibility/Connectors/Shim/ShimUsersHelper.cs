/*
 * Connects the front end's chat event model to a connector. Calls to add or remove contacts, fetch
 * or search users, set presence or a note, and subscribe to users are passed to the connector's
 * async methods. Each outcome comes back to the caller as a ChatEvent on ChatEventAdded, not as a
 * return value or a thrown exception. Connector events are attached in the constructor and
 * detached in Dispose, and they are turned into the same kind of events. Static helpers convert
 * connector users and metadata updates into front-end DirectoryUser and Contacts.User objects.
 * AutoSubscribeUsers links newly added contacts to Transient presence subscriptions.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors.Shim
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading.Tasks;
	using CaldaVex.Core.Collaboration.Connectors;
	using CaldaVex.Core.Collaboration.Model.Preferences;
	using CaldaVex.Core.Collaboration.Model.Presence;
	using CaldaVex.Core.Collaboration.Model.Users;
	using CaldaVex.Core.Common;
	using CaldaVex.Core.Common.Logging;
	using CaldaVex.Core.Common.Runtime;
	using CaldaVex.Core.Common.Utilities;
	using CaldaVex.Core.Common.Concurrency.Tap;
	using CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts;
	using CaldaVex.Core.FrontEnd.Compatibility.Model.Directory;
	using CaldaVex.Core.FrontEnd.Compatibility.Model.Events;
	using CaldaVex.Core.FrontEnd.Compatibility.Model.Search;
	using Contacts = CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts;
	using DisplayNameMetadata = CaldaVex.Core.Collaboration.Model.Users.DisplayNameMetadata;
	using User = CaldaVex.Core.Collaboration.Model.Users.User;
	using UserField = CaldaVex.Core.FrontEnd.Compatibility.Model.Search.UserField;

	/// <summary>
	/// Helper class to interact with users on CaldaVex.
	/// </summary>
	internal sealed class ShimUsersHelper : IShimUsersHelper
	{
		/// <summary>
		/// Source of every remote operation and of the five events this class handles. It is set
		/// once in the constructor and used until Dispose detaches the handlers.
		/// </summary>
		private readonly IConnector connector;
		/// <summary>
		/// Read only for LoggedOnUserId, which appears in log messages for search, presence and
		/// note failures.
		/// </summary>
		private readonly IShimConnectorState shimConnectorState;

		/// <summary>
		/// Initializes a new instance of the <see cref="ShimUsersHelper"/> class.
		/// </summary>
		public ShimUsersHelper(IConnector connector, IShimConnectorState shimConnectorState)
		{
			// Null arguments are rejected here, before anything is assigned or attached.
			AssertionHelper.NotNull(connector, nameof(connector));
			AssertionHelper.NotNull(shimConnectorState, nameof(shimConnectorState));

			this.shimConnectorState = shimConnectorState;

			this.connector = connector;
			// Handlers are attached last, after both fields are set, because handlers such as
			// OnContactAdded use this.connector. Connector events can reach ChatEventAdded as soon
			// as construction finishes.
			RegisterEventHandlers();
		}

		/// <summary>
		/// Event that fires when an event is raised.
		/// </summary>
		public event EventHandler<ChatEventEventArgs<ChatEvent>> ChatEventAdded;

		/// <summary>
		/// Gets or sets a value indicating whether we should <see langword="auto"/> subscribe added to contact meta data.
		/// </summary>
		/// <value>True if we should <see langword="auto"/> subscribe new contact meta data, false otherwise.</value>
		public bool AutoSubscribeUsers { get; set; }

		#region IDisposable implementation

		/// <summary>
		/// Only detaches the five connector handlers attached in the constructor. The connector
		/// itself is left as it is, and calls made after this still go to it.
		/// </summary>
		public void Dispose()
		{
			// After this, connector events no longer produce ChatEvents. Failures from calls made
			// in this class are still reported through their own catch blocks.
			UnregisterEventHandlers();
		}

		#endregion

		#region IShimUsersHelper implementation

		/// <summary>
		/// Adds a new contact.
		/// </summary>
		/// <param name="contactId">The contact ID of the contact that needs to be added.</param>
		public async void AddContact(string contactId)
		{
			// A null ID is reported as an InvalidContactId error event, not thrown, because
			// callers of this async void method can only learn results through ChatEventAdded.
			if (contactId == null)
			{
				Logger.Error("Failed to add contact because contact ID argument was null.");
				EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
					new ErrorEvent(ErrorType.AddContactFailed, ErrorCode.InvalidContactId)));

				return;
			}

			try
			{
				// Wraps a single ContactPreference with no metadata in a one-item sequence and
				// passes no progress reporter. The incremental result maps IDs to the preferences
				// that were saved.
				IncrementalOperationResult<string, IContactPreference> incrementalAddResult = await connector.AddContactsAsync(new ContactPreference(contactId, Enumerable.Empty<IContactMetadata>()).ToEnumerable(), null).ConfigureAwait(false);
				// Success means the saved values include a preference whose ID matches contactId,
				// ignoring case. For example, adding "Ann@x" counts as added if the result holds
				// "ann@x". A result without a match is treated as a failure, even if the connector
				// threw nothing.
				if (incrementalAddResult.Values.Values.Any((IContactPreference preference) => preference.Id.Equals(contactId, StringComparison.OrdinalIgnoreCase)))
				{
					// Display name and the third field are left empty here. OnContactAdded raises
					// its own ContactAddedEvent, with a display name, for each ContactAdded event
					// the connector raises.
					EventUtilities.SafeRaise(this, ref ChatEventAdded,
						new ChatEventEventArgs<ChatEvent>(new ContactAddedEvent(contactId, string.Empty, string.Empty)));

					// The subscription is started without being awaited, so AddContact does not
					// wait for it. Its failures arrive later as SubscribeUserFailed error events
					// from the private SubscribeUser.
					if (AutoSubscribeUsers)
					{
						// Contacts added here are subscribed with Transient, unlike the
						// public SubscribeUser, which uses NewContact.
						SubscribeUser(contactId.ToEnumerable(), SubscriptionMode.Transient);
					}
				}
				else
				{
					// The connector completed but did not return the contact, so the add is
					// reported as failed with Unspecified and the contact ID.
					Logger.Error("Failed to add contact with ID '{0}' as the connector returned a failed result.", contactId);
					EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
							new ErrorEvent(ErrorType.AddContactFailed, ErrorCode.Unspecified, contactId)));
				}
			}
			catch (ObjectDisposedException ex)
			{
				// ObjectDisposedException derives from InvalidOperationException, so this catch
				// has to stay above the InvalidOperationException one. C# rejects a catch for a
				// derived type placed after its base.
				Logger.Error("Failed to add contact with ID '{0}' because preferences manager has been disposed. See inner exception for details.", ex, contactId);
				EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
						new ErrorEvent(ErrorType.AddContactFailed, ErrorCode.Unspecified, contactId)));
			}
			catch (InvalidOperationException ex)
			{
				Logger.Error("Failed to add contact with ID '{0}' because the connector is not in the correct state. See inner exception for details.", ex, contactId);
				EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
						new ErrorEvent(ErrorType.AddContactFailed, ErrorCode.Unspecified, contactId)));
			}
			catch (NotSupportedException ex)
			{
                // NotSupportedException is the only failure that AddContact reports as IMDisabled.
                Logger.Error("Failed to add contact with ID '{0}' because the Instant Messaging Manager does not support this operation. See inner exception for details.", ex, contactId);
				EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
						new ErrorEvent(ErrorType.AddContactFailed, ErrorCode.IMDisabled, contactId)));
			}
			catch (PreferencesSaveException ex)
			{
                // Conflict and MaybeConflict mean another endpoint changed preferences at the same
                // time. The add is dropped quietly with no error event, so the front end gets
                // neither a success nor a failure for this contact.
                if (ex.FailureReason == PreferencesOperationFailureReason.Conflict || ex.FailureReason == PreferencesOperationFailureReason.MaybeConflict)
                {
                    Logger.Verbose("Failed to add contact with ID '{0}' as there was a preferences conflict with another endpoint. See inner exception for details.", ex, contactId);
                	//Ignore not yet saved contacts
                    return;
				}

				// Save failures other than a conflict are reported as PreferencesError.
				// RemoveContact reports the same case as Unspecified.
				Logger.Error("Failed to add contact with ID '{0}' an exception occured while saving preferences. See inner exception for details.", ex, contactId);
				EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
						new ErrorEvent(ErrorType.AddContactFailed, ErrorCode.PreferencesError, contactId)));
			}
			catch (TimeoutException ex)
			{
				// Timeouts get their own TimedOut code so the front end can tell them apart from
				// other failures.
				Logger.Error("Failed to add contact with ID '{0}' as the operation timed out.", ex, contactId);
				EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
						new ErrorEvent(ErrorType.AddContactFailed, ErrorCode.TimedOut, contactId)));
			}
		}

		/// <summary>
		/// Removes an existing contact.
		/// </summary>
		/// <param name="contactId">The contact ID of the contact that needs to be removed.</param>
		public async void RemoveContact(string contactId)
		{
			// Same null handling as AddContact: an InvalidContactId error event is raised and
			// nothing is sent to the connector.
			if (contactId == null)
			{
				Logger.Error("Failed to remove contact because contact ID argument was null.");
				EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
						new ErrorEvent(ErrorType.RemoveContactFailed, ErrorCode.InvalidContactId)));

				return;
			}

			try
			{
				// Single-item removal with no progress reporter.
				IncrementalOperationResult<string, IContactPreference> incrementalRemoveResult = await connector.RemoveContactsAsync(contactId.ToEnumerable(), null).ConfigureAwait(false);
				// Only the error map is checked, and only for this ID, ignoring case. A successful
				// removal raises nothing here. Its ContactRemovedEvent comes from OnContactRemoved
				// when the connector raises ContactRemoved.
				if (incrementalRemoveResult.Errors.Any(kvp => kvp.Key.Equals(contactId, StringComparison.OrdinalIgnoreCase)))
				{
					EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
							new ErrorEvent(ErrorType.RemoveContactFailed, ErrorCode.Unspecified, contactId)));
				}
			}
			catch (ArgumentException ex)
			{
				// Also catches ArgumentNullException and other ArgumentException subclasses. All
				// of them are reported as InvalidContactId.
				Logger.Error("Failed to remove contact with ID '{0}' because an argument was invalid, see inner exception for details.", ex, contactId);
				EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
						new ErrorEvent(ErrorType.RemoveContactFailed, ErrorCode.InvalidContactId, contactId)));
			}
			catch (NotSupportedException ex)
			{
                Logger.Error("Failed to remove contact with ID '{0}' because the Instant Messaging Manager does not support this operation. See inner exception for details.", ex, contactId);
				EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
						new ErrorEvent(ErrorType.RemoveContactFailed, ErrorCode.IMDisabled, contactId)));
			}
			catch (ObjectDisposedException ex)
			{
				// Must stay above the InvalidOperationException catch below, because it is a
				// subclass of it.
				Logger.Error("Failed to remove contact with ID '{0}' because preferences manager has been disposed. See inner exception for details.", ex, contactId);
				EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
						new ErrorEvent(ErrorType.RemoveContactFailed, ErrorCode.Unspecified, contactId)));
			}
			catch (InvalidOperationException ex)
			{
				Logger.Error("Failed to remove contact with ID '{0}' because the connector is not in a correct state. See inner exception for details.", ex, contactId);
				EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
						new ErrorEvent(ErrorType.RemoveContactFailed, ErrorCode.Unspecified, contactId)));
			}
			catch (PreferencesSaveException ex)
			{
                // Conflicts are dropped quietly, as in AddContact, so neither a removal event nor
                // an error event follows from this call.
                if (ex.FailureReason == PreferencesOperationFailureReason.Conflict || ex.FailureReason == PreferencesOperationFailureReason.MaybeConflict)
                {
                    Logger.Verbose("Failed to remove contact with ID '{0}' as there was a preferences conflict with another endpoint. See inner exception for details.", ex, contactId);
                	//Ignore not yet saved contacts
                    return;
				}

				// Unlike AddContact, other save failures are reported as Unspecified rather than
				// PreferencesError.
				Logger.Error("Failed to remove contact with ID '{0}' an exception occured while saving preferences. See inner exception for details.", ex, contactId);
				EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
						new ErrorEvent(ErrorType.RemoveContactFailed, ErrorCode.Unspecified, contactId)));
			}
			catch (TimeoutException ex)
			{
				Logger.Error("Failed to remove contact with ID '{0}' as the operation timed out.", ex, contactId);
				EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
						new ErrorEvent(ErrorType.RemoveContactFailed, ErrorCode.TimedOut, contactId)));
			}
		}

		/// <summary>
		/// Gets users information.
		/// </summary>
		/// <param name="userIds">User IDs for users.</param>
		public async void RequestUserInfo(IEnumerable<string> userIds)
		{
			// A null list gives one InvalidUserId error event. An empty list is passed on to the
			// connector.
			if (userIds == null)
			{
				Logger.Error("Failed to request users information because user IDs argument was null.");
				EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
						new ErrorEvent(ErrorType.RequestUserInfoFailed, ErrorCode.InvalidUserId)));

				return;
			}

			try
			{
				// The list is built once so the connector gets a concrete list, not the caller's
				// possibly lazy sequence.
				var localUserIdsList = userIds.ToList();
				// Metadata arrives through OnUserMetadataProgress while the query runs, one
				// UserInfoEvent per user. Errors are only looked at after the whole call has
				// completed.
				var result = await connector.GetUserMetadataAsync(localUserIdsList, new SynchronousProgress<QueryProgressNotification<string, IUserMetadataUpdate>>(OnUserMetadataProgress)).ConfigureAwait(false);

				// Each failed user gets its own error event carrying that user's ID, so one bad ID
				// does not hide results for the others.
				foreach (var kvp in result.Errors)
				{
					Logger.Error("Fetching user metadata for user with ID '{0}' failed with the following exception, '{1}'.", kvp.Key, kvp.Value);
					EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
							new ErrorEvent(ErrorType.RequestUserInfoFailed, ErrorCode.Unspecified, kvp.Key)));
				}
			}
			catch (ArgumentException ex)
			{
				// Errors thrown for the whole call carry no user ID, unlike the per-user errors
				// above.
				Logger.Error("Failed to request user information because an argument was invalid. Raising error event. See the exception for details.", ex);
				EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
						new ErrorEvent(ErrorType.RequestUserInfoFailed, ErrorCode.InvalidUserId)));
			}
			catch (ObjectDisposedException ex)
			{
				Logger.Error("Failed to request user information because the connector has been disposed. Raising error event. See the exception for details.", ex);
				EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
						new ErrorEvent(ErrorType.RequestUserInfoFailed, ErrorCode.Unspecified)));
			}
			catch (InvalidOperationException ex)
			{
				Logger.Error("Failed to request user information because as the operation is invalid in the current state. Raising error event. See the exception for details.", ex);
				EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
						new ErrorEvent(ErrorType.RequestUserInfoFailed, ErrorCode.Unspecified)));
			}
			catch (GetUserMetadataException ex)
			{
				Logger.Error("Failed to request user information. Raising error event. See the exception for details.", ex);
				EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
						new ErrorEvent(ErrorType.RequestUserInfoFailed, ErrorCode.Unspecified)));
			}
			catch (OperationCanceledException)
			{
				// Cancellation and timeout are both logged at Verbose level, but both still raise
				// an Unspecified error event.
				Logger.Verbose("Failed to request user information as the operation was canceled. Raising error event.");
				EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
						new ErrorEvent(ErrorType.RequestUserInfoFailed, ErrorCode.Unspecified)));
			}
			catch (TimeoutException)
			{
				Logger.Verbose("Failed to request user information as the operation timed out. Raising error event.");
				EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
						new ErrorEvent(ErrorType.RequestUserInfoFailed, ErrorCode.Unspecified)));
			}
		}

		/// <summary>
		/// Requests the user list based on the given filters.
		/// </summary>
		/// <param name="searchFilter">Search filters.</param>
		/// <param name="start">The index of the first user to include.</param>
		/// <param name="count">The number of user to include.</param>
		/// <param name="sort">Sort user by.</param>
		/// <param name="dir">Sort direction.</param>
		public async void RequestUserList(
			Dictionary<UserField, string> searchFilter,
			int start,
			int count,
			UserField sort,
			SortDirection dir)
		{
			// A null filter is reported as Unspecified. Other invalid filters are rejected by
			// GetSearchTerm and reach the ArgumentException catch as InvalidSearchUsersParameters.
			if (searchFilter == null)
			{
				Logger.Error("Failed to request user list because user search filter argument was null.");
				EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
						new ErrorEvent(ErrorType.SearchUsersFailed, ErrorCode.Unspecified)));

				return;
			}

			try
			{
				// Throws ArgumentException for a bad entry count or for a filter with no Email,
				// FirstName or LastName key.
				string searchTerm = GetSearchTerm(searchFilter);
				// One search with no progress reporter and no cancellation. Sorting and paging
				// below are done locally on the full result set.
				var results = await connector.SearchUsersAsync(
					searchTerm,
					null,
					System.Threading.CancellationToken.None).ConfigureAwait(false);
				// Total is counted before paging, so the event reports every match and not just
				// the page size.
				var total = results.Values.Values.Count();

				// Sorting by Email uses the first email address. Every other sort field, including
				// FirstName and LastName, sorts by display name.
				Func<User, string> keySelector;
				if (sort == UserField.Email)
				{
					// Users without email metadata get a null key. The default string ordering
					// puts nulls first when ascending and last when descending.
					keySelector = user => user.Metadata.OfType<EmailAddressMetadata>().Select(metadata => metadata.EmailAddress).FirstOrDefault();
				}
				else
				{
					keySelector = user => user.Metadata.OfType<DisplayNameMetadata>().Select(metadata => metadata.DisplayName).FirstOrDefault();
				}

				// A negative start is clamped to 0, so a page always begins at or after the first
				// result.
				if (start < 0)
				{
					start = 0;
				}

				// A negative count means "to the end". A count that runs past the end is cut
				// short. For example, total 10, start 8, count 5 gives count 2, so items 8 and 9
				// are returned. If start is past total, count becomes negative, and Take then
				// returns nothing.
				if (count < 0 || ((start + count) > total))
				{
					count = total - start;
				}

				// Any SortDirection other than Desc sorts ascending.
				var users = (dir == SortDirection.Desc)
					? results.Values.Values.OrderByDescending(keySelector)
					: results.Values.Values.OrderBy(keySelector);
				// Skip, Take and ConvertUser run lazily, so users are converted only when the
				// receiver of the event enumerates Users.
				var directoryUsers = users.Skip(start).Take(count).Select(ConvertUser);

				EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
						new UserDirectoryListEvent
						{
							Total = total,
							Users = directoryUsers
						}));
			}
			catch (ArgumentException ex)
			{
				// Mainly raised by GetSearchTerm for a filter with the wrong entry count or wrong
				// keys.
				Logger.Error("Failed to request user list for user '{0}' as the arguments were not valid. See the exception for details.", ex, this.shimConnectorState.LoggedOnUserId);
				EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
						new ErrorEvent(ErrorType.SearchUsersFailed, ErrorCode.InvalidSearchUsersParameters)));
			}
			catch (NotSupportedException)
			{
				Logger.Error("Failed to request user list for user '{0}' as the operation is not supported.", this.shimConnectorState.LoggedOnUserId);
				EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
						new ErrorEvent(ErrorType.SearchUsersFailed, ErrorCode.NotSupported)));
			}
			catch (ObjectDisposedException ex)
			{
				Logger.Error("Failed to request user list  for user '{0}'. See the exception for details.", ex, this.shimConnectorState.LoggedOnUserId);
				EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
						new ErrorEvent(ErrorType.SearchUsersFailed, ErrorCode.Unspecified)));
			}
			catch (InvalidOperationException ex)
			{
				Logger.Error("Failed to request user list  for user '{0}'. See the exception for details.", ex, this.shimConnectorState.LoggedOnUserId);
				EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
						new ErrorEvent(ErrorType.SearchUsersFailed, ErrorCode.Unspecified)));
			}
			catch (UserSearchException ex)
			{
				Logger.Error("Failed to request user list for user '{0}'. See the exception for details.", ex, this.shimConnectorState.LoggedOnUserId);
				// Only invalid parameters and a busy service get their own codes. Every other
				// search failure is reported as Unspecified.
				var code = ex.FailureReason switch
				{
					SearchFailureReason.InvalidSearchParameters => ErrorCode.InvalidSearchUsersParameters,
					SearchFailureReason.ServiceBusy => ErrorCode.SearchServerBusy,
					_ => ErrorCode.Unspecified,
				};
				EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
						new ErrorEvent(ErrorType.SearchUsersFailed, code)));
			}
			catch (TimeoutException ex)
			{
				Logger.Error("Failed to request user list for user '{0}'. See the exception for details.", ex, this.shimConnectorState.LoggedOnUserId);
				EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
						new ErrorEvent(ErrorType.SearchUsersFailed, ErrorCode.TimedOut)));
			}
		}

		/// <summary>
		/// Resets the current user's presence.
		/// Resetting presence will clear any user selected presence while preserving
		/// device manage presence such as when the user is presenting at a Skype Room System.
		/// </summary>
		public async Task ResetPresenceAsync()
		{
			try
			{
				// Unlike the async void methods, this one returns a Task, so callers can await it.
				// Caught failures still come back as error events, and the task then completes
				// normally.
				await this.connector.ResetPresenceAsync().ConfigureAwait(false);
			}
			catch (PresencePublishSubscribeException ex)
			{
				// Reset failures are reported with the same SetPresenceFailed type as SetPresence.
				Logger.Error("Failed to reset presence for user '{0}' as the presence publication failed. See the exception for details.", ex, this.shimConnectorState.LoggedOnUserId);
				EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
						new ErrorEvent(ErrorType.SetPresenceFailed, ErrorCode.Unspecified)));
			}
			catch (ObjectDisposedException ex)
			{
				Logger.Error("Failed to reset presence for user '{0}'. See the exception for details.", ex, this.shimConnectorState.LoggedOnUserId);
				EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
						new ErrorEvent(ErrorType.SetPresenceFailed, ErrorCode.Unspecified)));
			}
			catch (InvalidOperationException ex)
			{
				Logger.Error("Failed to reset presence for user '{0}'. See the exception for details.", ex, this.shimConnectorState.LoggedOnUserId);
				EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
						new ErrorEvent(ErrorType.SetPresenceFailed, ErrorCode.Unspecified)));
			}
			catch (NotSupportedException ex)
			{
                Logger.Error("Failed to reset presence for user '{0}' as the operation is not supported.", ex, this.shimConnectorState.LoggedOnUserId);
				EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
						new ErrorEvent(ErrorType.SetPresenceFailed, ErrorCode.NotSupported)));
			}
		}

		/// <summary>
		/// Sets the presence of the current logged in user.
		/// </summary>
		/// <param name="presence">The new user presence.</param>
		public async void SetPresence(PresenceStateDescriptionPair presence)
		{
			// A null pair is reported as Unspecified, and no presence is sent.
			if (presence == null)
			{
				Logger.Error("Failed to set presence because new presence argument was null.");
				EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
						new ErrorEvent(ErrorType.SetPresenceFailed, ErrorCode.Unspecified)));

                return;
			}

			try
			{
				// Only the state is sent, converted to the connector's presence type. The
				// description in the pair is not used here. GetUser converts the other way with
				// ToLegacyPresenceState.
				await this.connector.SetPresenceAsync(presence.State.ToNextGenPresenceState()).ConfigureAwait(false);
			}
			catch (ObjectDisposedException ex)
			{
				Logger.Error("Failed to set presence to {0} for user {1})", ex, presence.State.ToString(), this.shimConnectorState.LoggedOnUserId); ;
				EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
						new ErrorEvent(ErrorType.SetPresenceFailed, ErrorCode.Unspecified)));
			}
			catch (TimeoutException ex)
			{
				Logger.Error("Failed to set presence to {0} for user {1})", ex, presence.State.ToString(), this.shimConnectorState.LoggedOnUserId); ;
				EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
						new ErrorEvent(ErrorType.SetPresenceFailed, ErrorCode.Unspecified)));
			}
			catch (InvalidOperationException ex)
			{
				Logger.Error("Failed to set presence to {0} for user {1})", ex, presence.State.ToString(), this.shimConnectorState.LoggedOnUserId); ;
				EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
						new ErrorEvent(ErrorType.SetPresenceFailed, ErrorCode.Unspecified)));
			}
			catch (PresencePublishSubscribeException ex)
			{
				Logger.Error("Failed to set presence to {0} for user {1})", ex, presence.State.ToString(), this.shimConnectorState.LoggedOnUserId); ;
				EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
						new ErrorEvent(ErrorType.SetPresenceFailed, ErrorCode.Unspecified)));
			}
			catch (NotSupportedException ex)
			{
                Logger.Error("Failed to set presence note \"{0}\" for user {1})", ex, presence.State.ToString(), this.shimConnectorState.LoggedOnUserId); ;
				EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
						new ErrorEvent(ErrorType.SetPresenceFailed, ErrorCode.NotSupported)));
			}
		}

		/// <summary>
		/// Sets the presence of the current logged in user.
		/// </summary>
		/// <param name="presence">The new user presence.</param>
		public void SetPresenceMessage(PresenceStateDescriptionPair presence)
		{
		}

		/// <summary>
		/// Sets the presence note of the current logged in user.
		/// </summary>
		/// <param name="presenceNote">The new user presence note.</param>
		public async void SetPresenceNote(string presenceNote)
		{
			// Only null is rejected. An empty string is passed on to the connector.
			if (presenceNote == null)
			{
				Logger.Error("Failed to set presence note because new presence argument was null.");
				EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
						new ErrorEvent(ErrorType.SetPresenceFailed, ErrorCode.Unspecified)));

                return;
			}

			try
			{
				// Note failures share the SetPresenceFailed error type with presence changes.
				// NotSupportedException is the only one that gets its own code.
				await this.connector.SetNoteAsync(presenceNote).ConfigureAwait(false);
			}
			catch (ObjectDisposedException ex)
			{
				Logger.Error("Failed to set presence note \"{0}\" for user {1})", ex, presenceNote, this.shimConnectorState.LoggedOnUserId); ;
				EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
						new ErrorEvent(ErrorType.SetPresenceFailed, ErrorCode.Unspecified)));
			}
			catch (ArgumentException ex)
			{
				Logger.Error("Failed to set presence note \"{0}\" for user {1})", ex, presenceNote, this.shimConnectorState.LoggedOnUserId);
				EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
						new ErrorEvent(ErrorType.SetPresenceFailed, ErrorCode.Unspecified)));
			}
			catch (NotSupportedException ex)
			{
				Logger.Error("Failed to set presence note \"{0}\" for user {1})", ex, presenceNote, this.shimConnectorState.LoggedOnUserId); ;
				EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
						new ErrorEvent(ErrorType.SetPresenceFailed, ErrorCode.NotSupported)));
			}
			catch (InvalidOperationException ex)
			{
				Logger.Error("Failed to set presence note \"{0}\" for user {1})", ex, presenceNote, this.shimConnectorState.LoggedOnUserId); ;
				EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
						new ErrorEvent(ErrorType.SetPresenceFailed, ErrorCode.Unspecified)));
			}
			catch (PresencePublishSubscribeException ex)
			{
				Logger.Error("Failed to set presence note \"{0}\" for user {1})", ex, presenceNote, this.shimConnectorState.LoggedOnUserId); ;
				EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
						new ErrorEvent(ErrorType.SetPresenceFailed, ErrorCode.Unspecified)));
			}
		}

		/// <summary>
		/// Subscribes to the given users.
		/// </summary>
		/// <param name="userIds">The IDs of the users to subscribe to.</param>
		public void SubscribeUser(IEnumerable<string> userIds)
		{
			// Public subscriptions are NewContact, while auto-subscriptions for added contacts use
			// Transient.
			SubscribeUser(userIds, SubscriptionMode.NewContact);
		}

		#endregion

		/// <summary>
		/// Builds the directory entry used in search results. Fields without matching metadata stay
		/// as empty strings, or "False" for External.
		/// </summary>
		private static DirectoryUser ConvertUser(User user)
		{
			AssertionHelper.NotNull(user, nameof(user));

			var displayName = string.Empty;
			var email = string.Empty;
			var userId = user.Id;
			var isExternal = false;

			// If several entries of the same metadata type are present, the last one wins, because
			// each case overwrites its variable.
			foreach (IUserMetadata userMetadata in user.Metadata)
			{
				switch (userMetadata)
				{
					case DisplayNameMetadata displayNameMetadata:
						displayName = displayNameMetadata.DisplayName;
						break;
					case EmailAddressMetadata eamailAddressMetadata:
						email = eamailAddressMetadata.EmailAddress;
						break;
					case ExternalStateMetadata externalStateMetadata:
						isExternal = externalStateMetadata.IsExternal;
						break;
				}
			}

			// UserName is filled with the user ID as well. External is the bool's text form,
			// "True" or "False".
			return new DirectoryUser
			{
				DisplayName = displayName,
				Email = email,
				UserId = userId,
				UserName = userId,
				External = isExternal.ToString()
			};
		}

		/// <summary>
		/// Turns the front end's field filter into the one free-text term that SearchUsersAsync
		/// takes.
		/// </summary>
		private static string GetSearchTerm(IReadOnlyDictionary<UserField, string> searchFilter)
		{
			// One to three entries are accepted. An empty filter or one with four or more entries
			// throws ArgumentException.
			if (searchFilter.Count == 0 || searchFilter.Count > 3)
			{
				throw new ArgumentException("Invalid number of dictionary entries in given search filter.");
			}

			// At least one of the three supported keys must be present. Keys of other UserField
			// values may be present as well.
			if (!searchFilter.ContainsKey(UserField.Email) && !searchFilter.ContainsKey(UserField.FirstName) && !searchFilter.ContainsKey(UserField.LastName))
			{
				throw new ArgumentException("Invalid dictionary entry keys present in given search filter.");
			}

			// Email takes priority over any name entries. For example, Email "a@b" with FirstName
			// "Ann" searches for "a@b".
			if (searchFilter.ContainsKey(UserField.Email))
			{
				return searchFilter[UserField.Email];
			}
			else if (searchFilter.Count == 2)
			{
				// With two entries and no email, the name parts present are joined with a space. For
				// example, FirstName "Ann" and LastName "Lee" give "Ann Lee".
				searchFilter.TryGetValue(UserField.FirstName, out string firstName);
				searchFilter.TryGetValue(UserField.LastName, out string lastName);
				// Missing name parts are skipped, so two entries with only FirstName "Ann" and one
				// other key give "Ann" with no trailing space.
				return string.Join(" ", new[] { firstName, lastName }.Where(name => name != null));
			}
			else
			{
				// This branch handles one entry, or three entries without Email. With three
				// entries Single throws InvalidOperationException, which RequestUserList reports
				// as Unspecified.
				return searchFilter.Single().Value;
			}
		}

		/// <summary>
		/// Builds the contact-model user sent in UserInfoEvent from a single metadata update. It is
		/// used for progress results and for pushed metadata.
		/// </summary>
		private static Contacts.User GetUser(IUserMetadataUpdate update)
		{
			AssertionHelper.NotNull(update, nameof(update));

			// The name starts as the user ID. Metadata can later set DisplayName, but it never
			// changes Name.
			var user = new Contacts.User
			{
				UserId = update.UserId,
				Name = update.UserId
			};

			// Display name, note and email take the last value of their type. External and
			// presence take the first, because of the null checks below.
			foreach (var metadata in update.Metadata)
			{
				switch (metadata)
				{
					case DisplayNameMetadata displayNameMetadata:
						user.DisplayName = displayNameMetadata.DisplayName;
						break;
					case UserNoteMetadata userNoteMetadata:
						user.Note = userNoteMetadata.Note;
						// Publish times at or before the Unix epoch, or missing ones, become 0.
						// Later ones become Unix milliseconds. For example, one second after the
						// epoch gives 1000.
						user.NotePublishTime = userNoteMetadata.PublishTime.HasValue && userNoteMetadata.PublishTime.Value > TimeUtilities.UnixEpoch
							? userNoteMetadata.PublishTime.Value.ToUnixTimeMilliseconds()
							: 0;
						break;
					case EmailAddressMetadata emailAddressMetadata:
						user.Email = emailAddressMetadata.EmailAddress;
						break;
					case ExternalStateMetadata externalStateMetadata:
						// Only the first ExternalStateMetadata in the update is used.
						if (user.External == null)
						{
							user.External = externalStateMetadata.IsExternal.ToString();
						}

						break;
					case PresenceStateMetadata presenceStateMetadata:
						if (user.Presence == null)
						{
							// The state is converted back to the legacy enum, and its name is used
							// as the description text.
							var state = presenceStateMetadata.PresenceState.ToLegacyPresenceState();
							var presenceDescriptionPair = new PresenceStateDescriptionPair(state, state.ToString());

							user.Presence = presenceDescriptionPair;
						}

						break;
				}
			}

			return user;
		}

		/// <summary>
		/// Pushed metadata for subscribed users is converted in the same way as query progress
		/// results and raised as a UserInfoEvent.
		/// </summary>
		private void OnUserMetadataReceived(object sender, UserMetadataReceivedEventArgs userMetadataReceivedEventArgs)
		{
			EventUtilities.SafeRaise(this, ref ChatEventAdded,
				new ChatEventEventArgs<ChatEvent>(new UserInfoEvent(GetUser(userMetadataReceivedEventArgs.Update))));
		}

		private void OnUserSubscriptionFailed(object sender, UserSubscriptionFailedEventArgs userSubscriptionFailedEventArgs)
		{
			// Only UserDoesNotExist gets its own code. Every other subscription failure is
			// reported as Unspecified.
			var errorCode = userSubscriptionFailedEventArgs.ReasonForFailure == PresencePublishSubscribeFailureReason.UserDoesNotExist
				? ErrorCode.NoPermission
				: ErrorCode.Unspecified;

			// The user ID goes with the error so the front end can tell which subscription failed.
			EventUtilities.SafeRaise(this, ref ChatEventAdded,
				new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.SubscribeUserFailed, errorCode, userSubscriptionFailedEventArgs.UserId)));
		}

		/// <summary>
		/// Raised for every removal the connector reports, including ones made through
		/// RemoveContact.
		/// </summary>
		private void OnContactRemoved(object sender, ContactRemovedEventArgs contactRemovedEventArgs)
		{
			EventUtilities.SafeRaise(this, ref ChatEventAdded,
				new ChatEventEventArgs<ChatEvent>(new ContactRemovedEvent(contactRemovedEventArgs.RemovedContact.Id)));
		}

		/// <summary>
		/// Handles contacts added from any source, so a contact added through AddContact can
		/// produce a ContactAddedEvent here too.
		/// </summary>
		private void OnContactAdded(object sender, ContactAddedEventArgs contactAddedEventArgs)
		{
			var userId = contactAddedEventArgs.AddedContact.Id;
			// The full namespace is needed because DisplayNameMetadata is aliased to the Users
			// model at the top, while contact metadata uses the Preferences type. A missing name
			// becomes an empty string.
			var displayName = contactAddedEventArgs.AddedContact.Metadata.OfType<CaldaVex.Core.Collaboration.Model.Preferences.DisplayNameMetadata>()
				.Select(displayNameMetadata => displayNameMetadata.DisplayName)
				.FirstOrDefault() ?? string.Empty;

			EventUtilities.SafeRaise(this, ref ChatEventAdded,
				new ChatEventEventArgs<ChatEvent>(new ContactAddedEvent(userId, displayName, string.Empty)));

			// Contacts added from any source, including other endpoints, are auto-subscribed when
			// the flag is set, using the same Transient mode as AddContact.
			if (AutoSubscribeUsers)
			{
				// These catches see only exceptions thrown before SubscribeUsersAsync returns its
				// task.
				try
				{
					Logger.Verbose("Auto-subscribing newly added contact '{0}'.", userId);
					// The task is discarded, not awaited, so this handler returns at once. No
					// SubscribeUserFailed event is raised from here.
					_ = this.connector.SubscribeUsersAsync(userId.ToEnumerable(), SubscriptionMode.Transient);
				}
				catch (PresencePublishSubscribeException ex)
				{
					Logger.Error("Failed to subscribe to newly added contact '{0}'. See the exception for details.", ex, userId);
				}
				catch (InvalidOperationException ex)
				{
					Logger.Error("Failed to subscribe to newly added contact '{0}'. See the exception for details.", ex, userId);
				}
			}
		}

		/// <summary>
		/// Attached once, from the constructor. Attaching again would make each connector event
		/// produce duplicate ChatEvents.
		/// </summary>
		private void RegisterEventHandlers()
		{
			this.connector.UserMetadataReceived += OnUserMetadataReceived;
			this.connector.UserSubscriptionFailed += OnUserSubscriptionFailed;
			this.connector.ContactAdded += OnContactAdded;
			this.connector.ContactRemoved += OnContactRemoved;
			this.connector.SubscriberNotificationReceived += OnSubscriberNotificationReceived;
		}

		/// <summary>
		/// Detaches exactly the handlers that RegisterEventHandlers attached. Dispose calls it.
		/// </summary>
		private void UnregisterEventHandlers()
		{
			this.connector.UserMetadataReceived -= OnUserMetadataReceived;
			this.connector.UserSubscriptionFailed -= OnUserSubscriptionFailed;
			this.connector.ContactAdded -= OnContactAdded;
			this.connector.ContactRemoved -= OnContactRemoved;
			this.connector.SubscriberNotificationReceived -= OnSubscriberNotificationReceived;
		}

		/// <summary>
		/// Each subscriber in a notification produces its own SubscriberAddedEvent. The ID is
		/// passed for both of the first two arguments.
		/// </summary>
		private void OnSubscriberNotificationReceived(object sender, SubscriberNotificationEventArgs subscriberNotificationEventArgs)
		{
			foreach (var subscriber in subscriberNotificationEventArgs.Subscribers)
			{
				// Uses the aliased Users DisplayNameMetadata, unlike OnContactAdded. Subscribers
				// without one get an empty display name.
				var displayName = subscriber.Metadata.OfType<DisplayNameMetadata>().FirstOrDefault();
				string displayNameString = displayName == null ? string.Empty : displayName.DisplayName;

				EventUtilities.SafeRaise(this, ref ChatEventAdded,
					new ChatEventEventArgs<ChatEvent>(new SubscriberAddedEvent(subscriber.Id, subscriber.Id, displayNameString)));
			}
		}

		/// <summary>
		/// The progress callback for RequestUserInfo. It may run several times for one request,
		/// once for each batch of results.
		/// </summary>
		private void OnUserMetadataProgress(QueryProgressNotification<string, IUserMetadataUpdate> queryProgressNotification)
		{
			foreach (var userMetadata in queryProgressNotification.Values.Values)
			{
				EventUtilities.SafeRaise(this, ref ChatEventAdded,
					new ChatEventEventArgs<ChatEvent>(new UserInfoEvent(GetUser(userMetadata))));
			}
		}

		/// <summary>
		/// Shared by the public SubscribeUser (NewContact) and the auto-subscribe in AddContact
		/// (Transient). Only the mode differs.
		/// </summary>
		private async void SubscribeUser(IEnumerable<string> userIds, SubscriptionMode subscriptionMode)
		{
			// A null list is reported as an error with no user ID. An empty list is passed on to
			// the connector.
			if (userIds == null)
			{
				Logger.Error("Failed to subscribe to users because users ID list argument was null.");
				EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
						new ErrorEvent(ErrorType.SubscribeUserFailed, ErrorCode.Unspecified)));

				return;
			}

			try
			{
				// Every caught failure below becomes the same Unspecified SubscribeUserFailed
				// event, and no user ID is attached.
				await this.connector.SubscribeUsersAsync(userIds, subscriptionMode).ConfigureAwait(false);
			}
			catch (ObjectDisposedException ex)
			{
				// Count() enumerates userIds again just for the log message.
				Logger.Error("Failed to subscribe to '{0}' users.", ex, userIds.Count());
				EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
						new ErrorEvent(ErrorType.SubscribeUserFailed, ErrorCode.Unspecified)));
			}
			catch (TimeoutException ex)
			{
				Logger.Error("Failed to subscribe to '{0}' users.", ex, userIds.Count());
				EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
						new ErrorEvent(ErrorType.SubscribeUserFailed, ErrorCode.Unspecified)));
			}
			catch (PresencePublishSubscribeException ex)
			{
				Logger.Error("Failed to subscribe to '{0}' users.", ex, userIds.Count());
				EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
						new ErrorEvent(ErrorType.SubscribeUserFailed, ErrorCode.Unspecified)));
			}
			catch (ArgumentException ex)
			{
				Logger.Error("Failed to subscribe to '{0}' users.", ex, userIds.Count());
				EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
						new ErrorEvent(ErrorType.SubscribeUserFailed, ErrorCode.Unspecified)));
			}
			catch (InvalidOperationException ex)
			{
				Logger.Error("Failed to subscribe to '{0}' users.", ex, userIds.Count());
				EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
						new ErrorEvent(ErrorType.SubscribeUserFailed, ErrorCode.Unspecified)));
			}
		}
	}
}

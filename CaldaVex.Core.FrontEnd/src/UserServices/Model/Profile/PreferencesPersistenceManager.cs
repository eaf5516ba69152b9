using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Preferences;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Profile
{
    /// <summary>
    /// Manages the persistence of preferences to the system preferences on a connector.
    /// </summary>
    internal sealed class PreferencesPersistenceManager : IPreferencesPersistenceManager
    {
        /// <summary>
        /// The <see cref="IConnector"/> object.
        /// </summary>
        private readonly IConnector connector;

        /// <summary>
        /// A value indicating whether the handling of preferences has descended into a conflicted state.
        /// </summary>
        private bool isConflicted;

        /// <summary>
        /// Initializes a new instance of the <see cref="PreferencesPersistenceManager"/> class.
        /// </summary>
        /// <param name="connector">
        /// The <see cref="IConnector"/> object.
        /// </param>
        public PreferencesPersistenceManager(IConnector connector)
        {
            // The connector is required for the lifetime of the manager, since every operation is
            // sent through it.
            AssertionHelper.NotNull(connector, "connector");
            this.connector = connector;
        }

        #region IPreferencesPersistenceManager Members

        public void AddContacts(IEnumerable<IContactPreference> contactPreferences)
        {
            AssertionHelper.NotNull(contactPreferences, "contactPreferences");
            // The input is copied to a list before the async call. This enumerates it once, on the
            // caller's thread, so the count in the description matches the items sent. An empty
            // sequence still produces a request, for example "add '0' contacts".
            List<IContactPreference> contactPreferencesList = contactPreferences.ToList();
            ExecutePreferencesOperation(
                string.Format(CultureInfo.InvariantCulture, "add '{0}' contacts", contactPreferencesList.Count),
                (connector, contactPreferences1) => connector.AddContactsAsync(contactPreferences1, null),
                contactPreferencesList);
        }

        public void RemoveContacts(IEnumerable<string> contactIds)
        {
            AssertionHelper.NotNull(contactIds, "contactIds");
            List<string> contactIdsList = contactIds.ToList();
            ExecutePreferencesOperation(
                string.Format(CultureInfo.InvariantCulture, "remove '{0}' contacts", contactIdsList.Count),
                (connector, ids) => connector.RemoveContactsAsync(ids, null),
                contactIdsList);
        }

        public void AddGroups(IEnumerable<SaveableGroupPreference> groupPreferences)
        {
            AssertionHelper.NotNull(groupPreferences, "groupPreferences");
            List<SaveableGroupPreference> groupPreferencesList = groupPreferences.ToList();
            ExecutePreferencesOperation(
                string.Format(CultureInfo.InvariantCulture, "add '{0}' groups", groupPreferencesList.Count),
                (connector, groupPreferences1) => connector.AddGroupsAsync(groupPreferences1),
                groupPreferencesList);
        }

        public void RemoveGroups(IEnumerable<string> groupIds)
        {
            AssertionHelper.NotNull(groupIds, "groupIds");
            List<string> groupIdsList = groupIds.ToList();
            ExecutePreferencesOperation(
                string.Format(CultureInfo.InvariantCulture, "remove '{0}' groups", groupIdsList.Count),
                (connector, ids) => connector.RemoveGroupsAsync(ids),
                groupIdsList);
        }

        public void MarkAsRead(IEnumerable<IMarkAsReadUpdate> markAsReadUpdates)
        {
            AssertionHelper.NotNull(markAsReadUpdates, "markAsReadUpdates");
            List<IMarkAsReadUpdate> markAsReadUpdatesList = markAsReadUpdates.ToList();
            ExecuteMarkAsReadOperation(
                string.Format(CultureInfo.InvariantCulture, "mark '{0}' chats as read", markAsReadUpdatesList.Count),
                (connector, updates) => connector.MarkAsReadAsync(updates),
                markAsReadUpdatesList);
        }
        #endregion

        /// <inheritdoc />
        public override string ToString()
        {
            // This reports only the conflict flag, which is the single piece of mutable state in
            // this class.
            return string.Format(
                CultureInfo.InvariantCulture,
                "[Preferences Persistence Manager: Is Conflicted='{0}']",
                this.isConflicted);
        }

        /// <summary>
        /// Executes the provided <paramref name="operation"/> with <paramref name="state"/> as its parameter 
        /// on <see cref="connector"/>.
        /// </summary>
        /// <param name="description">
        /// A description of the <paramref name="operation"/>.
        /// </param>
        /// <param name="operation">
        /// The operation.
        /// </param>
        /// <param name="state">
        /// The state.
        /// </param>
        /// <typeparam name="TState">
        /// The type of the state.
        /// </typeparam>
        private async void ExecutePreferencesOperation<TState>(string description, Func<IConnector, TState, Task> operation, TState state)
        {
            // This method is fire-and-forget: the caller returns at the first await and is never
            // told the outcome. Failures are visible only in the log, and this wrapper handles
            // only ArgumentException.
            try
            {
                await DoExecutePreferencesOperation(description, operation, state);
            }
            catch (ArgumentException e)
            {
                Logger.Error("Failed to {0} as one of the provided arguments were not valid. See the exception for details.", e, description);
            }
        }

        /// <summary>
        /// Executes the provided <paramref name="operation"/> with <paramref name="markAsReadUpdates"/> as its parameter 
        /// on <see cref="connector"/>.
        /// </summary>
        /// <param name="description">
        /// A description of the <paramref name="operation"/>.
        /// </param>
        /// <param name="operation">
        /// The operation.
        /// </param>
        /// <param name="markAsReadUpdates">
        /// The mark as read updates.
        /// </param>
        private async void ExecuteMarkAsReadOperation(
            string description, Func<IConnector, List<IMarkAsReadUpdate>, Task> operation, List<IMarkAsReadUpdate> markAsReadUpdates)
        {
            // An ArgumentException here means the server rejected the read markers. It is treated
            // as expected and logged only as verbose.
            try
            {
                await DoExecutePreferencesOperation(description, operation, markAsReadUpdates);
            }
            catch (ArgumentException e)
            {
                // The last-read IDs are joined with spaces, so two updates with IDs "a" and "b"
                // are logged as "a b".
                string messageIds = string.Join(
                    " ", markAsReadUpdates.Select(update => update.LastReadId));
                Logger.Verbose(
                    "Ignoring failure to mark as read with unrecognized message IDs {0}. See the exception for details.", 
                    e,
                    messageIds);
            }
        }

        /// <summary>
        /// Executes the provided <paramref name="operation"/> with <paramref name="state"/> as its parameter 
        /// on <see cref="connector"/>.
        /// </summary>
        /// <param name="description">
        /// A description of the <paramref name="operation"/>.
        /// </param>
        /// <param name="operation">
        /// The operation.
        /// </param>
        /// <param name="state">
        /// The state.
        /// </param>
        /// <typeparam name="TState">
        /// The type of the state.
        /// </typeparam>
        private async Task DoExecutePreferencesOperation<TState>(string description, Func<IConnector, TState, Task> operation, TState state)
        {
            // The description is used in every log line below, so it must not be null.
            AssertionHelper.NotNull(description, "description");
            AssertionHelper.NotNull(operation, "operation");

            // Once set, the flag is never cleared in this class, so every later request of any
            // kind is logged and dropped. A request already awaiting the connector when the flag
            // is set still runs to completion.
            if (this.isConflicted)
            {
                Logger.Verbose("Ignoring request to {0} as the preferences are conflicted.", description);
                return;
            }
            
            // ArgumentException is deliberately not caught here. It propagates to the calling
            // wrapper, so mark-as-read can log it as verbose while the other operations log it as
            // an error.
            try
            {
                Logger.Verbose("Executing request to {0} as the preference are not conflicted.", description);
                // The connector is passed in on every call rather than captured by the lambdas.
                // This keeps each operation delegate free of instance state.
                await operation(this.connector, state);
                Logger.Verbose("Handling completion of execution of request to {0} by taking no action.", description);
            }
            catch (PreferencesSaveException e)
            {
                // Both Conflict and MaybeConflict count as conflicts and stop all later saves.
                // Any other failure reason is only logged, and the next request is still sent.
                if (e.FailureReason == PreferencesOperationFailureReason.Conflict
                    || e.FailureReason == PreferencesOperationFailureReason.MaybeConflict)
                {
                    Logger.Error(
                        "Failed to {0} as the preferences are now conflicted. See the exception for details. "
                        + "Future preference persistence operations will be ignored.",
                        e, description);
                    // This check-then-set is not synchronised. Requests that passed the check
                    // before this line still reach the server.
                    this.isConflicted = true;
                }
                else
                {
                    Logger.Error("Failed to {0}. See the exception for details.", e, description);
                }
            }
            catch (ObjectDisposedException e)
            {
                // A disposed connector is not treated as an error and does not mark the
                // preferences as conflicted.
                Logger.Verbose("Handling failure to {0} by taking no action as the underlying connector has been disposed. See the exception for details.", e, description);
            }
            catch (InvalidOperationException e)
            {
                Logger.Error("Failed to {0}. See the exception for details.", e, description);
            }
            catch (NotSupportedException e)
            {
                Logger.Error("Failed to {0} as the operation was not supported. See the exception for details.", e, description);
            }
            catch (TimeoutException e)
            {
                Logger.Error("Failed to {0} as the operation timed out. See the exception for details.", e, description);
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using JetBrains.Annotations;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Common.Collections;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors.CustomPreferences
{
    /// <summary>
    /// A custom preferences <see cref="IConnector"/> that obtains and stores preferences in the file system.
    /// </summary>
    public sealed class FileSystemCustomPreferencesConnector : AbstractDecoratorConnector
    {
        /// <summary>
        /// The default name for instances of this type.
        /// </summary>
        private const string DefaultConnectorName = "file system custom preferences connector";

        /// <summary>
        /// The state machine factory used for instance state machines.
        /// </summary>
        private static readonly StateMachineFactory<FileSystemCustomPreferencesConnectorState> StateMachineFactory;

        /// <summary>
        /// The <see cref="IReader{TEnvironment,TData}"/> instance for obtaining custom preferences from the file system.
        /// </summary>
        [NotNull]
        private readonly IReader<CustomPreferencesKeyUserIdPairEnvironment, string> fileSystemCustomPreferencesReader;

        /// <summary>
        /// The <see cref="IWriter{TEnvironment,TData}"/> instance for writing custom preferences to the file system.
        /// </summary>
        [NotNull]
        private readonly IWriter<CustomPreferencesKeyUserIdPairEnvironment, string> fileSystemCustomPreferencesWriter;

        /// <summary>
        /// The <see cref="StateMachine{TState}" /> controlling the current state of this instance.
        /// </summary>
        [NotNull]
        private readonly StateMachine<FileSystemCustomPreferencesConnectorState> stateMachine;

        /// <summary>
        /// The ID of the local user. Cached as part of logging in.
        /// </summary>
        [CanBeNull]
        private string localUserId;


        static FileSystemCustomPreferencesConnector()
        {
            // Every instance starts Idle and may only move along the transitions declared below.
            StateMachineFactory =
                new StateMachineFactory<FileSystemCustomPreferencesConnectorState>(FileSystemCustomPreferencesConnectorState.Idle);

            // From Idle, logging on, logging off and disposing are all allowed.
            StateMachineFactory.When(FileSystemCustomPreferencesConnectorState.Idle)
                .CanTransition(FileSystemCustomPreferencesConnectorState.LoggedOn)
                .CanTransition(FileSystemCustomPreferencesConnectorState.LoggedOff)
                .CanTransition(FileSystemCustomPreferencesConnectorState.Disposed);

            // Once logged on, the only moves are to LoggedOff or Disposed.
            StateMachineFactory.When(FileSystemCustomPreferencesConnectorState.LoggedOn)
                .CanTransition(FileSystemCustomPreferencesConnectorState.LoggedOff)
                .CanTransition(FileSystemCustomPreferencesConnectorState.Disposed);

            // LoggedOff may move back to LoggedOn, so an instance can be re-used, or on to Disposed.
            StateMachineFactory.When(FileSystemCustomPreferencesConnectorState.LoggedOff)
                .CanTransition(FileSystemCustomPreferencesConnectorState.LoggedOn)
                .CanTransition(FileSystemCustomPreferencesConnectorState.Disposed);
        }

        /// <summary>
        /// Creates an instance of this type with the given arguments.
        /// </summary>
        /// <param name="connector">The connector to decorate with custom preferences functionality. This is required.</param>
        /// <param name="fileSystemCustomPreferencesReaderWriterFactory">
        /// The factory for creating reader and writer instances that will be used to obtain and store custom preferences
        /// on the file system. This is required.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// Raised when either of given <paramref name="connector"/> or <paramref name="fileSystemCustomPreferencesReaderWriterFactory"/>
        /// is <c>null</c>.
        /// </exception>
        public FileSystemCustomPreferencesConnector(
            [NotNull] IShimmableConnector connector,
            [NotNull] IFileSystemCustomPreferencesReaderWriterFactory fileSystemCustomPreferencesReaderWriterFactory)
            : base(connector, DefaultConnectorName)
        {
            // The base constructor checks the wrapped connector. Only the factory is checked here.
            AssertionHelper.NotNull(fileSystemCustomPreferencesReaderWriterFactory, "fileSystemCustomPreferencesReaderWriterFactory");

            // Each instance gets its own state machine from the shared static factory, so
            // instances do not share state.
            stateMachine = StateMachineFactory.CreateStateMachine();

            // The reader and writer are created once and reused for every load and save.
            fileSystemCustomPreferencesReader = fileSystemCustomPreferencesReaderWriterFactory.CreateFileSystemCustomPreferencesReader();
            fileSystemCustomPreferencesWriter = fileSystemCustomPreferencesReaderWriterFactory.CreateFileSystemCustomPreferencesWriter();
        }


        /// <summary>
        /// Attempts to log on asynchronously with the given default presence state and given set of claims about the identity of the logical host
        /// instance attempting to log on. The presence state is only used where the underlying service supports the concept of a presence state.
        /// </summary>
        /// <param name="claimsIdentity">The claims about the identity of the logical host instance attempting to log on. This is required.</param>
        /// <param name="presenceState">
        /// The default presence state to which to indicate on successful logon. Specify <c>null</c> to indicate no presence state should be applied when
        /// this attribute is not configured on the logical host settings instance. In this case, the authorisation claims instance can be used to further
        /// influence the presence state.
        /// </param>
        /// <returns>The promise of a <see cref="LogOnResult" /> indicating whether the logon was succesful and, if not, the reason for the failure.</returns>
        /// <exception cref="ArgumentNullException">Occurs when the instance is <c>null</c>.</exception>
        public override async Task<LogOnResult> LogOnAsync(ClaimsIdentity claimsIdentity, PresenceState? presenceState)
        {
            // The wrapped connector logs on first. If it throws, neither the cached user ID nor
            // the state changes.
            var result = await base.LogOnAsync(claimsIdentity, presenceState);
            // The user ID is cached before the state becomes LoggedOn. Loads and saves are only
            // allowed in LoggedOn, so they always see the ID from this logon.
            localUserId = result.LocalUserId;

            stateMachine.Transition(FileSystemCustomPreferencesConnectorState.LoggedOn);
            return result;
        }


        /// <summary>
        /// Log off asynchronously.
        /// <para />
        /// It is possible to re-use an instance of this type to log on again.
        /// </summary>
        /// <returns>The promise of being logged off.</returns>
        public override async Task LogOffAsync()
        {
            // The state moves to LoggedOff only after the wrapped connector has logged off. If
            // that fails, the state stays LoggedOn.
            await base.LogOffAsync();

            stateMachine.Transition(FileSystemCustomPreferencesConnectorState.LoggedOff);
        }


        /// <summary>
        /// Loads custom preferences asynchronously from strings with keys from the given preference keys
        /// collection and returns the loaded custom preferences.
        /// </summary>
        /// <param name="preferences">
        /// The preferences for which to load their values asynchronously. This is required.
        /// </param>
        /// <param name="forceLatest">
        /// Specify <c>true</c> if fetched custom preferences should be loaded from the underlying service even if they have
        /// already been downloaded and exist in a locally cached equivalent. By default, these custom preferences are reloaded.
        /// </param>
        /// <returns>
        /// The promise of custom preferences that can be loaded from the underlying service. Each preference
        /// has a string key and a string value. The values must be parsed by the consumer.
        /// </returns>
        /// <exception cref="ArgumentNullException">Raised when the given preference keys collection is <c>null</c>.</exception>
        /// <exception cref="ObjectDisposedException">Raised when this object has been disposed.</exception>
        /// <exception cref="InvalidOperationException">Raised when this object is not logged on.</exception>
        /// <exception cref="PreferencesLoadException">Raised when preferences cannot be loaded from the underlying service.</exception>
        /// <remarks>
        /// It could be possible that a custom preferences key is missing for a given key. For example, if perhaps the underlying service
        /// doesn't have the data, or if the implementation doesn't know about the keys. This is implementation-dependent. That said, it is
        /// at least valid for the consumer to attempt to load any specific set of keys. The consuming implementation may reject it in which
        /// case a <see cref="PreferencesLoadException"/> may be thrown as the result of the promise.
        /// </remarks>
        public override async Task<IDictionary<string, string>> LoadCustomPreferencesAsync(IEnumerable<string> preferences, bool forceLatest)
        {
            // The checks run in this order: null argument, disposal, logon. A null collection is
            // therefore reported even on a disposed instance.
            AssertionHelper.NotNull(preferences, "preferences");
            AssertNotDisposed("load custom preferences");
            AssertLoggedOn("load custom preferences");

            // An empty request returns a new empty dictionary without touching the file system.
            if (!preferences.Any())
            {
                return new Dictionary<string, string>();
            }

            // Each read starts as soon as its key is added, so all keys load concurrently. A
            // repeated key is rejected with the message built here.
            var customPreferencesLoadTasksByPreferencesKey = preferences
                .ToDictionarySafe(key => key,
                    key => DoLoadCustomPreferencesAsync(new CustomPreferencesKeyUserIdPairEnvironment(key, localUserId)),
                    key => "Cannot load duplicate '" + key + "' custom preferences keys in the same operation.");

            // Each task is paired with its key, so the completion callback can log which key
            // finished.
            var customPreferencesLoadTaskStatesByPreferencesKey = customPreferencesLoadTasksByPreferencesKey
                .Select(keyValuePair => new TaskStatePair<string>(keyValuePair.Value, keyValuePair.Key)).ToList();

            Logger.Verbose(
                "Awaiting completion of '{0}' operations to load custom preferences from the file system.",
                preferences.Count());

            await TaskHelper.WhenAllCompleteOrFirstException(customPreferencesLoadTaskStatesByPreferencesKey,
                OnPreferencesLoadOperationCompleted);

            // Results are read only after the await above. A null result means the file was
            // missing, unreadable or empty, and that key is left out. A missing key in the result
            // therefore means no stored value.
            var loadedCustomPreferences = customPreferencesLoadTasksByPreferencesKey
                .Where(keyValuePair => keyValuePair.Value.Result != null)
                .ToDictionary(
                    keyValuePair => keyValuePair.Key,
                    keyValuePair => keyValuePair.Value.Result);

            Logger.Verbose(
                "Handling completion of '{0}' operations to load custom preferences from the file system by returning loaded bundle with '{1}' fetched custom preferences values.",
                preferences.Count(),
                loadedCustomPreferences.Count);

            return loadedCustomPreferences;
        }


        /// <summary>
        /// Saves the given custom preferences against their keys asynchronously.
        /// </summary>
        /// <param name="preferences">
        /// The preferences to save asynchronously. The value for each preference must not be <c>null</c>. This is required.
        /// </param>
        /// <returns>The promise of saving the custom preferences.</returns>
        /// <exception cref="ArgumentNullException">
        /// Raised when the given enumerable custom preferences collection is <c>null</c>.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// Raised when a custom preferences value is <c>null</c> as a custom preferences value is required for each key.
        /// </exception>
        /// <exception cref="ObjectDisposedException">Raised when this object has been disposed.</exception>
        /// <exception cref="InvalidOperationException">Raised when this object is not logged on.</exception>
        /// <exception cref="PreferencesSaveException">Raised when preferences cannot be saved to the underlying service.</exception>
        /// <remarks>
        /// It could be possible that a custom preferences value cannot be saved for a given custom preference key. For example,
        /// if perhaps the underlying service won't save due to a service-specific rule, or if the implementation rejects the upload.
        /// This is implementation-dependent. The consuming implementation may reject it in which case a <see cref="PreferencesSaveException"/>
        /// may be thrown as the result of the promise.
        /// </remarks>
        public override async Task SaveCustomPreferencesAsync(IDictionary<string, string> preferences)
        {
            // Unlike loading, the disposal check runs before the null check here.
            AssertNotDisposed("save custom preferences");
            AssertionHelper.NotNull(preferences, "preferences");
            AssertLoggedOn("save custom preferences");

            // An empty dictionary is a no-op and writes nothing.
            if (!preferences.Any())
            {
                return;
            }

            // All values are checked before any write starts. A single null value therefore fails
            // the whole call without writing any key.
            if (preferences.Any(preferencesKeyValuePair => preferencesKeyValuePair.Value == null))
            {
                throw new ArgumentNullException("preferences", "A preference key value cannot be null.");
            }

            // All writes start together, one per key, each for the cached local user.
            var customPreferencesSaveTaskStatesByPreferencesKey = preferences
                .Select(keyValuePair => new TaskStatePair<string>(
                    DoSaveCustomPreferencesAsync(new CustomPreferencesKeyUserIdPairEnvironment(keyValuePair.Key, localUserId), keyValuePair.Value),
                    keyValuePair.Key)).ToList();

            Logger.Verbose(
                "Awaiting completion of '{0}' operations to save custom preferences from the file system.",
                preferences.Count);

            await TaskHelper.WhenAllCompleteOrFirstException(customPreferencesSaveTaskStatesByPreferencesKey,
                OnPreferencesSaveOperationCompleted);
        }


        protected override void DoDispose(bool disposing)
        {
            // Base disposal runs first. The state change happens only when disposing from Dispose,
            // not from a finalizer.
            base.DoDispose(disposing);

            if (!disposing)
            {
                return;
            }

            stateMachine.Transition(FileSystemCustomPreferencesConnectorState.Disposed);
        }


        /// <summary>
        /// Handles the completion of a read operation of custom preferences from the file system.
        /// </summary>
        /// <param name="preferencesKey">The preferences key to which the operation applies. This is required.</param>
        /// <param name="remainingTasks">The number of operations remaining.</param>
        private static void OnPreferencesLoadOperationCompleted([NotNull] string preferencesKey, int remainingTasks)
        {
            // This callback only logs. It does not collect results or react to failures.
            AssertionHelper.NotNull(preferencesKey, "preferencesKey");

            Logger.Verbose(
                "Handling completion of read of custom preferences key '{0}' from the file system by taking no action. There are '{1}' custom preferences load operations remaining.",
                preferencesKey,
                remainingTasks);
        }


        private static void OnPreferencesSaveOperationCompleted([NotNull] string preferencesKey, int remainingTasks)
        {
            AssertionHelper.NotNull(preferencesKey, "preferencesKey");

            Logger.Verbose(
                "Handling completion of write of custom preferences key '{0}' to the file system by taking no action. There are '{1}' custom preferences save operations remaining.",
                preferencesKey,
                remainingTasks);
        }


        /// <summary>
        /// Implementation for attempting to load custom preferences with the given key from the underlying storage.
        /// </summary>
        /// <param name="customPreferencesKeyUserIdPairEnvironment">
        /// The environment that represents the key-user ID pair for which to load the custom preferences from the underlying storage. This is required.
        /// </param>
        /// <returns>
        /// The promise of the loaded custom preferences value or <c>null</c> if no value was present in the underlying storage.
        /// </returns>
        /// <exception cref="ObjectDisposedException">Raised when this object has been disposed.</exception>
        /// <exception cref="InvalidOperationException">Raised when this object is not logged on.</exception>
        /// <exception cref="PreferencesLoadException">Raised when preferences cannot be loaded from the underlying storage.</exception>
        [NotNull]
        private async Task<string> DoLoadCustomPreferencesAsync(
            [NotNull] CustomPreferencesKeyUserIdPairEnvironment customPreferencesKeyUserIdPairEnvironment)
        {
            AssertionHelper.NotNull(customPreferencesKeyUserIdPairEnvironment, "customPreferencesKeyUserIdPairEnvironment");

            Logger.Verbose(
                "Beginning loading custom preferences for environment '{0}' by determining readability with reader '{1}'.",
                customPreferencesKeyUserIdPairEnvironment, fileSystemCustomPreferencesReader);

            // A missing file, or a path that cannot be built, counts as no value and gives null
            // rather than an error.
            var readableStatus = await fileSystemCustomPreferencesReader.IsReadableAsync(customPreferencesKeyUserIdPairEnvironment);
            if (!readableStatus.IsReadable)
            {
                Logger.Verbose(
                    "Abandoning loading custom preferences for environment '{0}' as the reader '{1}' declared the environment as unreadable with readable result '{2}'.",
                    customPreferencesKeyUserIdPairEnvironment, fileSystemCustomPreferencesReader, readableStatus);
                return null;
            }

            try
            {
                // ReadAsync repeats the readability check itself. If the file disappears between
                // the two checks, it throws ArgumentException, which is caught below.
                var readResult = await fileSystemCustomPreferencesReader.ReadAsync(customPreferencesKeyUserIdPairEnvironment);
                var data = readResult.Data;

                // An empty file is treated the same as a missing one. For example, saving "" under
                // a key and then loading that key returns no entry for it.
                if (data.Length == 0)
                {
                    Logger.Verbose(
                        "Handling completion of custom preferences read for environment '{0}' with read result '{1}' and empty value by returning no custom preferences value.",
                        customPreferencesKeyUserIdPairEnvironment, readResult);
                    return null;
                }

                Logger.Verbose(
                    "Handling completion of custom preferences read for environment '{0}' with read result '{1}' by returning custom preferences value of length '{2}'.",
                    customPreferencesKeyUserIdPairEnvironment, readResult, data.Length);

                return data;
            }
            catch (ArgumentException ex)
            {
                // Both the not-readable case and reader failures map to PreferencesLoadException
                // with reason Unknown. The original exception is kept as the inner exception.
                throw new PreferencesLoadException(
                    string.Format(
                        "Failed to load custom preferences for key '{0}' from the file system. See the inner exception for details.",
                        customPreferencesKeyUserIdPairEnvironment.PreferencesKey),
                    ex,
                    PreferencesOperationFailureReason.Unknown);
            }
            catch (DataReadException<FileSystemCustomPreferencesReadFailureReason> ex)
            {
                throw new PreferencesLoadException(
                    string.Format(
                        "Failed to load custom preferences for key '{0}' from the file system. See the inner exception for details.",
                        customPreferencesKeyUserIdPairEnvironment.PreferencesKey),
                    ex,
                    PreferencesOperationFailureReason.Unknown);
            }
        }


        /// <summary>
        /// Implementation for attempting to save custom preferences with the given key to the underlying storage.
        /// </summary>
        /// <param name="customPreferencesKeyUserIdPairEnvironment">
        /// The environment that represents the key-user ID pair for which to save the custom preferences value to the underlying storage. This is required.
        /// </param>
        /// <param name="preferencesValue">
        /// The value to save for the given custom preferences key and user ID pair to the underlying storage. This is required.
        /// </param>
        /// <returns>
        /// The promise of saving the custom preferences.
        /// </returns>
        /// <exception cref="PreferencesSaveException">Raised when preferences cannot be saved to the underlying storage.</exception>
        [NotNull]
        private async Task DoSaveCustomPreferencesAsync(
            [NotNull] CustomPreferencesKeyUserIdPairEnvironment customPreferencesKeyUserIdPairEnvironment,
            [NotNull] string preferencesValue)
        {
            AssertionHelper.NotNull(customPreferencesKeyUserIdPairEnvironment, "customPreferencesKeyUserIdPairEnvironment");
            AssertionHelper.NotNull(preferencesValue, "preferencesValue");

            Logger.Verbose(
                "Beginning saving custom preferences of length '{0}' for environment '{1}' by writing value with writer '{2}'.",
                preferencesValue.Length, customPreferencesKeyUserIdPairEnvironment, fileSystemCustomPreferencesWriter);

            try
            {
                // Only the writer's DataWriteException is turned into PreferencesSaveException.
                // Any other exception reaches the caller unchanged.
                await fileSystemCustomPreferencesWriter.WriteAsync(customPreferencesKeyUserIdPairEnvironment, preferencesValue);
            }
            catch (DataWriteException<FileSystemCustomPreferencesWriteFailureReason> ex)
            {
                throw new PreferencesSaveException(
                    string.Format(
                        "Failed to save custom preferences for key '{0}' to the file system. See the inner exception for details.",
                        customPreferencesKeyUserIdPairEnvironment.PreferencesKey),
                    ex,
                    PreferencesOperationFailureReason.Unknown);
            }
        }


        private void AssertLoggedOn([NotNull] string operationDescription)
        {
            AssertionHelper.NotNull(operationDescription, "operationDescription");
            // Idle, LoggedOff and Disposed all fail here. Only LoggedOn passes.
            if (stateMachine.State != FileSystemCustomPreferencesConnectorState.LoggedOn)
            {
                throw new InvalidOperationException("Cannot " + operationDescription + " as this instance is not logged on.");
            }
        }
    }
}

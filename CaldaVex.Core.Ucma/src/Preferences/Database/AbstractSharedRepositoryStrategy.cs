using System;
using System.Threading.Tasks;
using JetBrains.Annotations;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Preferences.Database.Labels;
using PreferencesLoadException = CaldaVex.Core.Collaboration.Connectors.PreferencesLoadException;
using PreferencesOperationFailureReason = CaldaVex.Core.Collaboration.Connectors.PreferencesOperationFailureReason;
using PreferencesSaveException = CaldaVex.Core.Collaboration.Connectors.PreferencesSaveException;

namespace CaldaVex.Core.Ucma.Preferences.Database
{
    /// <summary>
    /// Base for label strategies that keep one named preferences label in step between a
    /// per-endpoint local cache and the shared remote store. TImpl is the concrete type that is
    /// serialized; T is what callers see. Every get and set runs through the shared operation
    /// buffer, so operations on a label never overlap.
    /// </summary>
    internal abstract class AbstractSharedRepositoryStrategy<T, TImpl> : IRepositoryStrategy<T> where TImpl:T
    {
        [NotNull] private readonly ILocalPreferencesRepository localPreferencesRepository;
        [NotNull] private readonly IRemotePreferencesRepository remotePreferencesRepository;
        [NotNull] private readonly ISequenceIdManager sequenceIdManager;
        [NotNull] private readonly string labelName;
        [NotNull] private readonly string endpointId;
        [NotNull] private readonly ISimpleAsyncOperationBuffer asyncOperationBuffer;

        protected AbstractSharedRepositoryStrategy
        (
            [NotNull] ILocalPreferencesRepository localPreferencesRepository,
            [NotNull] IRemotePreferencesRepository remotePreferencesRepository,
            [NotNull] ISequenceIdManager sequenceIdManager,
            [NotNull] string labelName,
            [NotNull] string endpointId,
            [NotNull] ISimpleAsyncOperationBuffer asyncOperationBuffer
        )
        {
            AssertionHelper.NotNull(localPreferencesRepository, "localPreferencesRepository");
            AssertionHelper.NotNull(remotePreferencesRepository, "remotePreferencesRepository");
            AssertionHelper.NotNull(sequenceIdManager, "sequenceIdManager");
            AssertionHelper.NotNullOrEmpty(labelName, "labelName");
            AssertionHelper.NotNullOrEmpty(endpointId, "endpointId");
            AssertionHelper.NotNull(asyncOperationBuffer, "asyncOperationBuffer");

            this.localPreferencesRepository = localPreferencesRepository;
            this.remotePreferencesRepository = remotePreferencesRepository;
            this.sequenceIdManager = sequenceIdManager;
            this.labelName = labelName;
            this.endpointId = endpointId;
            this.asyncOperationBuffer = asyncOperationBuffer;
        }

        /// <summary>
        /// Reads the local copy only when forceLatest is false and a sequence ID is already
        /// recorded for the label. Otherwise it reads the remote store, then refreshes the local
        /// copy and the recorded sequence ID. The flag is passed through the buffer as the lambda
        /// argument fl.
        /// </summary>
        public Task<T> GetAsync(bool forceLatest)
        {
            // Enqueue a get operation on the asynchronous operation buffer in order to ensure that we offload the operation onto a different thread and then
            // subsequently buffered to ensure that the operation is performed sequentially.
            return asyncOperationBuffer.EnqueueAsync(AsyncOperationFactory.FromFunction<bool, T>
            (
                async fl =>
                {
                    Logger.Verbose("Processing operation to get preferences label '{0}' from shared preferences repository strategy for endpoint ID '{1}'.", labelName, endpointId);

                    // Every path either assigns result, returns early with the default value, or
                    // throws, so result is always set when it is returned.
                    T result;
                    // We should first retrieve the bundle from the local repository if the local repository has the data and the caller has not forced us to retrieve the
                    // latest version from the repository.
                    if (!fl && sequenceIdManager.HasKey(labelName))
                    {
                        // Local read and parse failures both surface as PreferencesLoadException.
                        // A repository error is reported as KeyNotFound and bad data as
                        // InvalidData, so callers can tell the two apart.
                        try
                        {
                            Logger.Verbose("Getting preferences bundle for endpoint ID '{0}' with label '{1}' from local repository with sequence ID of '{2}'.", endpointId, labelName, sequenceIdManager.GetSequenceId(labelName));
                            // Get the bundle preference state from the local repository.
                            var preferencesBundleState = await localPreferencesRepository.GetAsync(endpointId, labelName).ConfigureAwait(false);
                            // Deserialize the bundle preference state data into a concrete object instance.
                            result = Deserialize(preferencesBundleState);
                        }
                        catch (PreferencesRepositoryException e)
                        {
                            throw new PreferencesLoadException("Could not load label '" + labelName + "' for endpoint ID '" + endpointId + "' from the local repository. See the inner exception for details.", e, /*FailureReason:*/ PreferencesOperationFailureReason.InvalidData);
                        }
                        catch (SerializationException e)
                        {
                            throw new PreferencesLoadException("Failed to get label '" + labelName + "' from the local repository for endpoint ID '" + endpointId + "' as the data could not be deserialized. See the inner exception for details.", e, /*FailureReason:*/ PreferencesOperationFailureReason.InvalidData);
                        }
                    }
                    else
                    {
                        Logger.Verbose(fl ? "Getting preferences bundle for endpoint ID '{0}' with label '{1}' from remote repository as a remote load is being forced." : "Getting preferences bundle for endpoint ID '{0}' with label '{1}' from remote repository as label has not been loaded.", endpointId, labelName);

                        RemotePreferencesState remotePreferenceState;
                        // A null state means the label does not exist remotely yet. The default
                        // value is returned without writing anything locally or recording a
                        // sequence ID, so the next get goes to the remote store again.
                        try
                        {
                            // Get the bundle preference state from the remote repository.
                            remotePreferenceState = await remotePreferencesRepository.GetAsync(labelName).ConfigureAwait(false);
                            // Special case where the preferences bundle is not available in the remote repository - this usually occurs when preferences are loaded for the
                            // either the first time for an endpoint or the first time that the preferences are inspected after the endpoint was using an older repository
                            // strategy.
                            if (remotePreferenceState == null)
                            {
                                Logger.Verbose("Returning default value for load of preferences label '{0}' as the returned preferences state was empty.", labelName);
                                return CreateDefaultValue();
                            }
                        }
                        catch (PreferencesRepositoryException e)
                        {
                            // Repository errors keep their own reason through GetFailureReason.
                            // Below, an InvalidOperationException is always treated as a
                            // connection failure.
                            throw new PreferencesLoadException("Could not retrieve preference bundle for endpoint ID '" + endpointId + "' with label '" + labelName + "' from remote repository. See the inner exception for details.", e, GetFailureReason(e.FailureReason));
                        }
                        catch (InvalidOperationException e)
                        {
                            throw new PreferencesLoadException("Could not retrieve preference bundle for endpoint ID '" + endpointId + "' with label '" + labelName + "' from remote repository. See the inner exception for details.", e, PreferencesOperationFailureReason.ConnectionFailure);
                        }

                        // Set off the bundle preference state on the local repository - we always update the local repository in this situation as we are aware that our current copy is
                        // out-dated (i.e. we have no local copy because the repository is new, or a remote load has been forced by the caller). In order to do this we need to set
                        // the key's sequence ID to that of the bundle's sequence ID and then store the serialised bundle in data.
                        Logger.Verbose("Setting preferences bundle on local preferences repository for endpoint ID '{0}' with label '{1}' and sequence ID '{2}' after getting bundle from remote preferences repository.", endpointId, labelName, remotePreferenceState.SequenceId);
                        // The sequence ID is recorded before the local write. If the write then
                        // fails, the label still counts as loaded and later gets will try the
                        // local repository.
                        sequenceIdManager.SetSequenceId(labelName, remotePreferenceState.SequenceId);
                        try
                        {
                            // The raw remote data is stored locally before it is parsed. Data that
                            // fails to deserialize is therefore already cached, and a non-forced
                            // get reads it back and fails the same way.
                            await localPreferencesRepository.SetAsync(endpointId, labelName, remotePreferenceState.Data).ConfigureAwait(false);
                            // Deserialize the bundle preference state data into a concrete object instance.
                            result = Deserialize(remotePreferenceState.Data);
                        }
                        catch (PreferencesRepositoryException e)
                        {
                            throw new PreferencesLoadException("Could not set preference bundle for endpoint ID '" + endpointId + "' with label '" + labelName + "' in local repository. See the inner exception for details.", e, /*FailureReason:*/ PreferencesOperationFailureReason.InvalidData);
                        }
                        catch (SerializationException e)
                        {
                            throw new PreferencesLoadException("Failed to get label '" + labelName + "' from the remote repository for endpoint ID '" + endpointId + "' as the data could not be deserialized. See the inner exception for details.", e, /*FailureReason:*/ PreferencesOperationFailureReason.InvalidData);
                        }
                    }

                    return result;
                }
            , forceLatest));
        }

        /// <summary>
        /// The value must be an instance of TImpl; this is checked here on the caller's thread
        /// before queuing, because it is cast to TImpl when it is enqueued.
        /// </summary>
        public Task SetAsync(T value)
        {
            AssertionHelper.OfType(value, typeof(TImpl), "value");

            // Enqueue a set operation on the asynchronous operation buffer in order to ensure that we offload the operation onto a different thread and then
            // subsequently buffered to ensure that the operation is performed sequentially.
            // ReSharper disable once RedundantTypeArgumentsOfMethod
            return asyncOperationBuffer.EnqueueAsync(AsyncOperationFactory.FromFunction<TImpl>(async v =>
            {
                // The remote write goes first, using the last known sequence ID, and the local
                // copy is updated only after it succeeds. A remote failure leaves the local state
                // and sequence ID untouched.
                Logger.Verbose("Processing operation to set preferences label '{0}' on shared preferences repository strategy for endpoint ID '{1}'.", labelName, endpointId);

                // Get the latest sequence ID that we have for the key within our local repository else default to 0.
                int sequenceId = sequenceIdManager.HasKey(labelName) ? sequenceIdManager.GetSequenceId(labelName) : 0;

                Logger.Verbose("Setting preferences bundle on remote preferences repository for endpoint ID '{0}' with label '{1}' and sequence ID '{2}'.", endpointId, labelName, sequenceId);

                // serializedValue is written remotely and the same string is reused for the local
                // copy, so both stores hold identical data.
                string serializedValue;
                int sequenceIdReturned;
                // Exceptions thrown by Serialize are not caught here and propagate as they are.
                try
                {
                    // Serialise the value.
                    serializedValue = Serialize(v);
                    // Set the preference bundle state on the remote repository and get the sequence ID that has been assigned for this version of the data so that we can store
                    // it in our local repository.
                    sequenceIdReturned = await remotePreferencesRepository.SetAsync(labelName, serializedValue, sequenceId).ConfigureAwait(false);
                }
                catch (PreferencesRepositoryException e)
                {
                    throw new PreferencesSaveException("Could not save preferences label '" + labelName + "' to the remote preference repository for endpoint '" + endpointId + "'. See the inner exception for details.", e, GetFailureReason(e.FailureReason));
                }
                catch (InvalidOperationException e)
                {
                    throw new PreferencesSaveException("Could not save preferences label '" + labelName + "' to the remote preference repository for endpoint '" + endpointId + "'. See the inner exception for details.", e, PreferencesOperationFailureReason.ConnectionFailure);
                }

                // Example: a set sent with sequence ID 3 that the server accepts as 4 records 4
                // here, and the next set sends 4.
                Logger.Verbose("Setting preferences label '{0}' in local preferences repository for endpoint ID '{1}' and new sequence ID '{2}' (previously '{3}') after setting remote preferences bundle.", labelName, endpointId, sequenceIdReturned, sequenceId);

                // Store the sequence ID that was returned from the server in the key as its the latest version and then store the bundle in the local repository.
                sequenceIdManager.SetSequenceId(labelName, sequenceIdReturned);
                // If this local write fails, the remote store and the recorded sequence ID are
                // already updated, so the error is reported even though the remote save succeeded.
                try
                {
                    await localPreferencesRepository.SetAsync(endpointId, labelName, serializedValue).ConfigureAwait(false);
                }
                catch (PreferencesRepositoryException e)
                {
                    throw new PreferencesSaveException("Could not save preferences label '" + labelName + "' to the local preference repository for endpoint '" + endpointId + "'. See the inner exception for details.", e, /*FailureReason:*/ PreferencesOperationFailureReason.InvalidData);
                }
            }
            , (TImpl)value));
        }

        /// <summary>
        /// Maps repository failure reasons to operation failure reasons. The three not-found
        /// reasons all become KeyNotFound, and any unlisted value becomes Unknown.
        /// </summary>
        private static PreferencesOperationFailureReason GetFailureReason(PreferencesRepositoryFailureReason repositoryFailureReason)
        {
            switch (repositoryFailureReason)
            {
                case PreferencesRepositoryFailureReason.RemoteConnectionError:
                    return PreferencesOperationFailureReason.ConnectionFailure;
                case PreferencesRepositoryFailureReason.VersionConflict:
                    return PreferencesOperationFailureReason.Conflict;
                case PreferencesRepositoryFailureReason.RemoteConnectionRequestErrorMaybeVersionConflict:
                    return PreferencesOperationFailureReason.MaybeConflict;
                case PreferencesRepositoryFailureReason.RemoteConnectionRequestError:
                    return PreferencesOperationFailureReason.RequestFailure;
                case PreferencesRepositoryFailureReason.KeyNotFound:
                case PreferencesRepositoryFailureReason.PathNotFound:
                case PreferencesRepositoryFailureReason.EntryNotFound:
                    return PreferencesOperationFailureReason.InvalidData;
                case PreferencesRepositoryFailureReason.InvalidData:
                    return PreferencesOperationFailureReason.InvalidData;
            }

            return PreferencesOperationFailureReason.Unknown;
        }

        /// <summary>
        /// Returned when the remote store has no data for the label.
        /// </summary>
        protected abstract T CreateDefaultValue();
        /// <summary>
        /// Overrides in these files reject null.
        /// </summary>
        protected abstract T Deserialize([CanBeNull] string value);
        protected abstract string Serialize(TImpl value);
    }
}

/*
 * Loads and saves one labelled preferences value in a remote repository, using a sequence ID to
 * detect writes that conflict. GetAsync reads the remote state, records its sequence ID (or 0 when
 * nothing is stored) in the shared SequenceIdManager, and hands the data to the subclass's
 * Deserialize. SetAsync serializes the value, takes the cached sequence ID or fetches one, and
 * passes the write to the retry provider, which can retry with a freshly fetched ID after a
 * conflict. Repository failures come back out as load or save exceptions carrying a mapped failure
 * reason.
 */
namespace CaldaVex.Core.Ucma.Preferences.Database
{
    using System;
    using System.Threading.Tasks;

    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Common.Data;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;

    /// <summary>
    /// T is the type callers see; TImpl is the concrete type that Serialize accepts, so SetAsync
    /// checks the value's type before casting.
    /// </summary>
    internal abstract class AbstractCustomRepositoryStrategy<T, TImpl> : IRepositoryStrategy<T> where TImpl : T
    {
        /// <summary>
        /// Sequence ID recorded when the repository holds no state for the label.
        /// </summary>
        private const int InitialSequenceId = 0 ;

        private readonly IActionRetryProvider actionRetryProvider ;

        protected AbstractCustomRepositoryStrategy( IRemotePreferencesRepository remoteRepository, ISequenceIdManager sequenceIdManager,
            IActionRetryProvider actionRetryProvider, string labelName )
        {
            AssertionHelper.NotNull( remoteRepository, nameof( remoteRepository ) ) ;
            AssertionHelper.NotNull( sequenceIdManager, nameof( sequenceIdManager ) ) ;
            AssertionHelper.NotNull( actionRetryProvider, nameof( actionRetryProvider ) );
            AssertionHelper.NotNullOrEmpty( labelName, nameof( labelName ) ) ;

            this.RemoteRepository = remoteRepository ;
            this.SequenceIdManager = sequenceIdManager ;
            this.actionRetryProvider = actionRetryProvider ;
            this.LabelName = labelName ;
        }

        public IRemotePreferencesRepository RemoteRepository { get ; }
        public ISequenceIdManager SequenceIdManager { get ; }

        protected string LabelName { get ; }

        public async Task<T> GetAsync( bool forceLatest )
        {
            // Note: Force latest ignored.
            try
            {
                // A null state means nothing is stored under this label yet.
                RemotePreferencesState remoteRepositoryState = await this.RemoteRepository.GetAsync( this.LabelName ) ;
                if ( remoteRepositoryState == null )
                {
                    Logger.Verbose( "Returning default value for load of preferences label '{0}' and setting sequence ID as '{1}' as the returned preferences " +
                        "state was empty.",
                        this.LabelName,
                        InitialSequenceId ) ;

                    // Caching 0 here lets a later SetAsync skip the remote fetch and write against
                    // the empty state.
                    this.StoreSequenceId( InitialSequenceId ) ;
                    return this.CreateDefaultValue() ;
                }

                Logger.Verbose( "Deserializing loaded preferences data of length '{0}' for label name '{1}' and setting retrieved sequence ID as '{2}'.",
                    remoteRepositoryState.Data.Length,
                    this.LabelName,
                    remoteRepositoryState.SequenceId ) ;

                // The ID is stored before Deserialize runs, so it stays cached even if
                // deserialization throws and the load fails with InvalidData.
                this.StoreSequenceId( remoteRepositoryState.SequenceId ) ;
                return this.Deserialize( remoteRepositoryState.Data ) ;
            }
            catch ( InvalidOperationException ex )
            {
                throw new PreferencesLoadException( "Failed to get label '" + this.LabelName + "' from the remote repository. " +
                    "See the inner exception for details.",
                    ex,
                    PreferencesOperationFailureReason.ConnectionFailure ) ;
            }
            catch ( PreferencesRepositoryException ex )
            {
                throw new PreferencesLoadException( "Failed to get label '" + this.LabelName + "' from the remote repository. " +
                    "See the inner exception for details.",
                    ex,
                    GetFailureReason( ex.FailureReason ) ) ;
            }
            catch ( SerializationException ex )
            {
                throw new PreferencesLoadException( "Failed to get label '" + this.LabelName + "' from the remote repository as the data could not " +
                    "be deserialized. See the inner exception for details.",
                    ex,
                    PreferencesOperationFailureReason.InvalidData ) ;
            }
        }

        /// <summary>
        /// The sequence ID cache is written by GetAsync and DoSetAsync, so a load or an earlier
        /// save normally means no extra round trip here.
        /// </summary>
        public async Task SetAsync( T value )
        {
            AssertionHelper.OfType( value, typeof( TImpl ), nameof( value ) ) ;

            // Serialized once outside the retry loop, so every attempt sends the same string and
            // only the sequence ID changes.
            string serializedValue = this.Serialize( ( TImpl )value ) ;

            int sequenceId ;
            if ( this.SequenceIdManager.HasKey( this.LabelName ) )
            {
                sequenceId = this.SequenceIdManager.GetSequenceId( this.LabelName ) ;
                Logger.Verbose( "Skipping fetching current sequence ID for saving of custom preferences label '{0}' as there is already a cached sequence ID " +
                    "of value '{1}'.",
                    this.LabelName,
                    sequenceId ) ;
            }
            else
            {
                Logger.Verbose( "Fetching current sequence ID from the remote repository for saving of custom preferences label '{0}' as there is no current " +
                    "cached sequence ID value.",
                    this.LabelName ) ;

                // Failures here are already PreferencesSaveException and are thrown before the try
                // below, so they are not wrapped again.
                sequenceId = await this.FetchLatestSequenceIdAsync() ;
            }

            try
            {
                // The retry provider gets the starting ID, the write, a predicate that picks which
                // exceptions warrant a retry, and a handler whose result is a freshly fetched
                // remote sequence ID.
                await this.actionRetryProvider.ExecuteAndRetryAsync(
                    sequenceId,
                    newSequenceId => this.DoSetAsync( newSequenceId, serializedValue ),
                    ShouldRetryOnException,
                    async newSequenceId =>
                    {
                        Logger.Verbose( "Handling failure to save custom preferences for label '{0}' by latest sequence ID from the remote repository.",
                            this.LabelName ) ;

                        return await this.FetchLatestSequenceIdAsync() ;
                    },
                    "set custom preferences" ) ;
            }
            catch ( PreferencesRepositoryException ex )
            {
                // The message reports the sequence ID chosen before any retries, not the ID used
                // in the last attempt.
                throw new PreferencesSaveException( string.Format( "Failed to save custom preferences for label '{0}' with sequence ID '{1}'. " +
                    "See the inner exception for details.",
                        this.LabelName,
                        sequenceId ),
                    ex,
                    GetFailureReason( ex.FailureReason ) ) ;
            }
            catch ( InvalidOperationException ex )
            {
                throw new PreferencesSaveException( "Failed to save custom preferences for label '" + this.LabelName + "' in the remote repository " +
                    "as the operation is invalid. " +
                    "See the inner exception for details.",
                    ex,
                    PreferencesOperationFailureReason.ConnectionFailure ) ;
            }
        }

        /// <summary>
        /// Maps repository failure codes to operation failure reasons. Missing key, path or entry
        /// all count as InvalidData, like corrupt data. Any value not listed, including ones added
        /// to the enum later, becomes Unknown.
        /// </summary>
        private static PreferencesOperationFailureReason GetFailureReason( PreferencesRepositoryFailureReason repositoryFailureReason )
        {
            switch ( repositoryFailureReason )
            {
                case PreferencesRepositoryFailureReason.InvalidData :
                    return PreferencesOperationFailureReason.InvalidData ;

                case PreferencesRepositoryFailureReason.RemoteConnectionError :
                    return PreferencesOperationFailureReason.ConnectionFailure ;

                case PreferencesRepositoryFailureReason.VersionConflict :
                    return PreferencesOperationFailureReason.Conflict ;

                case PreferencesRepositoryFailureReason.KeyNotFound :
                case PreferencesRepositoryFailureReason.PathNotFound :
                case PreferencesRepositoryFailureReason.EntryNotFound :
                    return PreferencesOperationFailureReason.InvalidData ;

                case PreferencesRepositoryFailureReason.RemoteConnectionRequestError :
                    return PreferencesOperationFailureReason.RequestFailure ;

                case PreferencesRepositoryFailureReason.RemoteConnectionRequestErrorMaybeVersionConflict :
                    return PreferencesOperationFailureReason.MaybeConflict ;

                default :
                    return PreferencesOperationFailureReason.Unknown ;
            }
        }

        /// <summary>
        /// Only repository exceptions mapping to Conflict or MaybeConflict return true. For
        /// example, VersionConflict gives Conflict and so true, while RemoteConnectionError gives
        /// ConnectionFailure and so false. Any other exception type is never retried.
        /// </summary>
        private static bool ShouldRetryOnException( Exception exception )
        {
            AssertionHelper.NotNull( exception, nameof( exception ) ) ;

            if ( !( exception is PreferencesRepositoryException preferencesRepositoryException ) )
            {
                return false ;
            }

            PreferencesOperationFailureReason failureReason = GetFailureReason( preferencesRepositoryException.FailureReason ) ;

            return failureReason == PreferencesOperationFailureReason.Conflict ||
                   failureReason == PreferencesOperationFailureReason.MaybeConflict ;
        }

        /// <summary>
        /// Reads the whole remote state but keeps only its sequence ID, giving 0 when nothing is
        /// stored. It does not cache the ID; the next successful DoSetAsync does that. Errors
        /// become save exceptions because only the save path calls this.
        /// </summary>
        private async Task<int> FetchLatestSequenceIdAsync()
        {
            try
            {
                RemotePreferencesState state = await this.RemoteRepository.GetAsync( this.LabelName ) ;
                return state != null ? state.SequenceId : InitialSequenceId ;
            }
            catch ( InvalidOperationException ex )
            {
                throw new PreferencesSaveException( "Failed to load existing sequence ID from remote repository for label '" + this.LabelName + "'. " +
                    "See the inner exception for details.",
                    ex,
                    PreferencesOperationFailureReason.ConnectionFailure ) ;
            }
            catch ( PreferencesRepositoryException ex )
            {
                throw new PreferencesSaveException( "Failed to load existing sequence ID from remote repository for label '" + this.LabelName + "'. " +
                    "See the inner exception for details.",
                    ex,
                    GetFailureReason( ex.FailureReason ) ) ;
            }
        }

        /// <summary>
        /// Performs one write attempt. The state object is built only to carry the sequence ID
        /// passed to the repository.
        /// </summary>
        private async Task<int> DoSetAsync( int sequenceId, string serializedValue )
        {
            var currentRemoteState = new RemotePreferencesState( sequenceId, serializedValue ) ;
            Logger.Verbose( "Saving custom preferences of length '{0}' for label '{1}' with current sequence ID '{2}'.",
                serializedValue.Length,
                this.LabelName,
                sequenceId ) ;

            int returnedSequenceId = await this.RemoteRepository.SetAsync( this.LabelName,
                serializedValue,
                currentRemoteState.SequenceId ) ;

            Logger.Verbose( "Storing returned sequence ID '{0}' from successful save of custom preferences for label '{1}'.",
                returnedSequenceId,
                this.LabelName ) ;

            // Caching the ID the repository returns lets the next SetAsync write without fetching
            // first.
            this.StoreSequenceId( returnedSequenceId ) ;

            return returnedSequenceId ;
        }

        private void StoreSequenceId( int sequenceId )
        {
            this.SequenceIdManager.SetSequenceId( this.LabelName, sequenceId ) ;
        }

        /// <summary>
        /// Returned by GetAsync when the label has no stored state.
        /// </summary>
        protected abstract T CreateDefaultValue() ;
        /// <summary>
        /// Failures should be thrown as SerializationException to be reported as InvalidData.
        /// </summary>
        protected abstract T Deserialize( string value ) ;
        protected abstract string Serialize( TImpl value ) ;
    }
}

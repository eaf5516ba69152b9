namespace CaldaVex.Core.FrontEnd.UserServices.Preferences.V164 {
    using System;
    using System.Threading.Tasks;
    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Common.Data;
    using CaldaVex.Core.Common.Runtime;

    /// <summary>
    /// Reads V164 favorites preferences from a <see cref="IReadableCustomPreferencesEnvironment"/> object.
    /// </summary>
    internal sealed class V164FavoritesPreferencesReader : IReader<IReadableCustomPreferencesEnvironment, V164FavoritesPreferencesPackage> {
        /// <summary>
        /// Describes this reader's ability to read V164 favorites preferences from a <see cref="IReadableCustomPreferencesEnvironment" />.
        /// </summary>
        private static readonly IReadOperationDescription ReadOperationDescription = new ReadOperationDescription(OperationName);

        /// <summary>
        /// The operation that is being performed.
        /// </summary>
        private const string OperationName = "Read Favorites Preferences v16.4";

        /// <summary>
        /// Used to perform repository translation for loading the V164 favorites preferences.
        /// </summary>
        private readonly IRepositoryTranslator repositoryTranslator;

        /// <summary>
        /// Stores the key that the preferences should be saved in.
        /// </summary>
        private readonly string preferenceKey;

        /// <summary>
        /// Initializes a new instance of the <see cref="V164FavoritesPreferencesReader"/> class.
        /// </summary>
        /// <param name="preferenceKey">The key that the preferences should be saved in.</param>
        /// <param name="repositoryTranslator">Used to perform repository translation for loading the V164 favorites preferences.</param>
        /// <exception cref="ArgumentNullException"><paramref name="preferenceKey" /> or <paramref name="repositoryTranslator" /> were <see langword="null" />.</exception>
        /// <exception cref="ArgumentEmptyException"><paramref name="preferenceKey" /> is empty.</exception>
        public V164FavoritesPreferencesReader(string preferenceKey, IRepositoryTranslator repositoryTranslator) {
            // An empty key is rejected here as well as a null one, so every later load and error
            // message has a real key to name.
            AssertionHelper.NotNullOrEmpty(preferenceKey, nameof(preferenceKey));
            AssertionHelper.NotNull(repositoryTranslator, nameof(repositoryTranslator));

            this.preferenceKey = preferenceKey;
            this.repositoryTranslator = repositoryTranslator;
        }

        /// <summary>
        /// Determines whether the reader can read V164 favorites preferences from a custom preferences environment.
        /// </summary>
        /// <param name="environment">The environment the reader may read from.</param>
        /// <returns>The result from checking whether the reader can read from the environment, indicating whether it can and if not giving the reasons why it can't.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="environment" /> were <see langword="null" />.</exception>
        public async Task<ReadableStatus> IsReadableAsync(IReadableCustomPreferencesEnvironment environment) {
            // Only a null environment throws; every expected load failure below becomes a
            // rejection instead, so callers get a status rather than an exception.
            AssertionHelper.NotNull(environment, nameof(environment));

            try {
                // The loaded value is used only for this check and is not kept, so ReadAsync has
                // to load it a second time.
                var preferencesString = await environment.LoadCustomPreferenceAsync(this.preferenceKey);

                if(string.IsNullOrEmpty(preferencesString)) {
                    var preferencesDescription = preferencesString == null ? "<none>" : "<empty>";
                    var reason = "The value for the preferences with the expected key '" + this.preferenceKey + "' is '" + preferencesDescription + "'.";
                    var rejection = new ReadOperationRejection(ReadOperationDescription, reason);
                    return new ReadableStatus(rejection);
                }

                // A status built from the operation description alone marks the environment as
                // readable.
                return new ReadableStatus(ReadOperationDescription);
            } catch(ObjectDisposedException) {
                var reason = "The value for the preferences with the expected key '" + this.preferenceKey + "' could not be loaded as the environment has been disposed.";
                var rejection = new ReadOperationRejection(ReadOperationDescription, reason);
                return new ReadableStatus(rejection);
            } catch(InvalidOperationException) {
                var reason = "The value for the preferences with the expected key '" + this.preferenceKey + "' could not be loaded as the environment cannot load preferences in its current state.";
                var rejection = new ReadOperationRejection(ReadOperationDescription, reason);
                return new ReadableStatus(rejection);
            } catch(NotSupportedException) {
                var reason = "The value for the preferences with the expected key '" + this.preferenceKey + "' could not be loaded as the environment does not support loading preferences.";
                var rejection = new ReadOperationRejection(ReadOperationDescription, reason);
                return new ReadableStatus(rejection);
            } catch(PreferencesLoadException ex) {
                // The environment's failure code is put into the reason text so it is not lost
                // when no exception is thrown.
                var reason = string.Format("The value for the preferences with the expected key '{0}' could not be loaded as the environment encountered an error with code '{1}'.", this.preferenceKey, ex.FailureReason);
                var rejection = new ReadOperationRejection(ReadOperationDescription, reason);
                return new ReadableStatus(rejection);
            } catch(TimeoutException) {
                var reason = "The value for the preferences with the expected key '" + this.preferenceKey + "' could not be loaded as the operation to load preferences timed out.";
                var rejection = new ReadOperationRejection(ReadOperationDescription, reason);
                return new ReadableStatus(rejection);
            }
        }

        /// <summary>
        /// Reads the V164 favorites preferences as a package from a custom preferences environment.
        /// </summary>
        /// <param name="environment">The environment the reader may read from.</param>
        /// <returns>The V164 favorites preferences that were read from the custom preferences environment.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="environment" /> were <see langword="null" />.</exception>
        /// <exception cref="DataReadException{T}">If the data could not be read from the given environment, explained by the given type of read failure reason.</exception>
        /// <exception cref="ArgumentException"><paramref name="environment" /> cannot be read from.</exception>
        public async Task<ReadResult<V164FavoritesPreferencesPackage>> ReadAsync(IReadableCustomPreferencesEnvironment environment) {
            AssertionHelper.NotNull(environment, nameof(environment));

            // The readability check loads the preference once, and the read below loads it again.
            var readableStatus = await this.IsReadableAsync(environment);
            if(!readableStatus.IsReadable) {
                // An unreadable environment is a caller error, so it throws ArgumentException here
                // instead of DataReadException. The rejections are joined with commas, with no
                // space after each one.
                throw new ArgumentException("This reader cannot read the environment due to '" + string.Join(",", readableStatus.RejectedOperations) + "'.");
            }

            try {
                var preferences = await environment.LoadCustomPreferenceAsync(this.preferenceKey);

                return new ReadResult<V164FavoritesPreferencesPackage>(this.DecodeV164FavoritesPreferences(preferences), ReadOperationDescription);
            } catch(ObjectDisposedException e) {
                var message = "The value for the preferences with the expected key '" + this.preferenceKey + "' could not be loaded as the environment has been disposed.";
                var exception = new DataReadException<ReadPreferencesFailureReason>(message, e, ReadPreferencesFailureReason.Unknown);
                throw exception;
            } catch(InvalidOperationException e) {
                var message = "The value for the preferences with the expected key '" + this.preferenceKey + "' could not be loaded as the environment cannot load preferences in its current state. See the inner exception for details.";
                var exception = new DataReadException<ReadPreferencesFailureReason>(message, e, ReadPreferencesFailureReason.Unknown);
                throw exception;
            } catch(NotSupportedException e) {
                var message = "The value for the preferences with the expected key '" + this.preferenceKey + "' could not be loaded as the environment does not support loading preferences.";
                var exception = new DataReadException<ReadPreferencesFailureReason>(message, e, ReadPreferencesFailureReason.Unknown);
                throw exception;
            } catch(PreferencesLoadException ex) {
                var message = "The value for the preferences with the expected key '" + this.preferenceKey + "' could not be loaded as the environment encountered an error. See the inner exception for details.";
                // Every environment failure code becomes Unknown.
                var exception = new DataReadException<ReadPreferencesFailureReason>(message, ex, ReadPreferencesFailureReason.Unknown);
                throw exception;
            } catch(TimeoutException e) {
                var message = "The value for the preferences with the expected key '" + this.preferenceKey + "' could not be loaded as the operation to load preferences timed out.";
                var exception = new DataReadException<ReadPreferencesFailureReason>(message, e, ReadPreferencesFailureReason.Unknown);
                throw exception;
            }
        }

        /// <summary>
        /// Decodes a JSON string representing <see cref="V164FavoritesPreferencesPackage" /> into an object.
        /// </summary>
        /// <param name="preferencesString">The JSON string of the <see cref="V164FavoritesPreferencesPackage" />.</param>
        /// <returns>The decoded <see cref="V164FavoritesPreferencesPackage" />.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="preferencesString" /> is <see langword="null" />.</exception>
        /// <exception cref="DataReadException{T}">If the data could not be read from the given environment, explained by the given type of read failure reason.</exception>
        private V164FavoritesPreferencesPackage DecodeV164FavoritesPreferences(string preferencesString) {
            // Only null is checked here. An empty string is not checked again at this point.
            AssertionHelper.NotNull(preferencesString, nameof(preferencesString));

            try {
                // Both failures below mean the stored text itself is bad, so they map to
                // InvalidData. Environment failures above map to Unknown instead.
                var readDso = this.repositoryTranslator.Decode<CaldaVex.Core.FrontEnd.UserServices.Preferences.RepositoryDsos.V164.V164FavoritesPreferencesPackageDso>(preferencesString);
                return new V164FavoritesPreferencesPackage(readDso.FavoriteChatIds);
            } catch(SerializationException e) {
                var message = "Could not deserialize V164 favorites preferences. See the inner exception for details.";
                var exception = new DataReadException<ReadPreferencesFailureReason>(message, e, ReadPreferencesFailureReason.InvalidData);
                throw exception;
            } catch(RepositoryTranslationException e) {
                var message = "Could not translate V164 favorites preferences. See the inner exception for details.";
                var exception = new DataReadException<ReadPreferencesFailureReason>(message, e, ReadPreferencesFailureReason.InvalidData);
                throw exception;
            }
        }
    }
}

namespace CaldaVex.Core.FrontEnd.UserServices.Preferences.V191 {
    using System;
    using System.Threading.Tasks;
    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Common.Data;
    using CaldaVex.Core.Common.Runtime;

    /// <summary>
    /// Writes V191 open conversations preferences to a custom preferences environment.
    /// </summary>
    internal sealed class V191OpenConversationsPreferencesWriter
        : IWriter<IWritableCustomPreferencesEnvironment, V191OpenConversationsPreferencesPackage> {
        /// <summary>
        /// Used to perform repository translation for saving V191 open conversations preferences.
        /// </summary>
        private readonly IRepositoryTranslator repositoryTranslator;

        /// <summary>
        /// Stores the key that the preferences should be saved in.
        /// </summary>
        private readonly string preferencesKey;

        /// <summary>
        /// Initializes a new instance of the <see cref="V191OpenConversationsPreferencesWriter"/> class.
        /// </summary>
        /// <param name="preferencesKey">The key that the preferences should be saved in.</param>
        /// <param name="repositoryTranslator">Used to perform repository translation for saving V191 open conversations preferences.</param>
        /// <exception cref="ArgumentNullException"><paramref name="preferencesKey" /> or <paramref name="repositoryTranslator" /> was <see langword="null" />.</exception>
        /// <exception cref="ArgumentEmptyException"><paramref name="preferencesKey" /> is empty.</exception>
        public V191OpenConversationsPreferencesWriter(string preferencesKey, IRepositoryTranslator repositoryTranslator) {
            // An empty key is rejected here as well as a null one.
            AssertionHelper.NotNullOrEmpty(preferencesKey, nameof(preferencesKey));
            AssertionHelper.NotNull(repositoryTranslator, nameof(repositoryTranslator));

            this.preferencesKey = preferencesKey;
            this.repositoryTranslator = repositoryTranslator;
        }

        /// <summary>
        /// Writes V191 open conversations preferences to a custom preferences environment.
        /// </summary>
        /// <param name="environment">The environment to write the V191 open conversations preferences to.</param>
        /// <param name="data">The V191 open conversations preferences to write.</param>
        /// <returns>A task object representing this write operation.</returns>
        /// <exception cref="DataWriteException{T}">If the data could not be written to the given environment.</exception>
        public async Task WriteAsync(IWritableCustomPreferencesEnvironment environment, V191OpenConversationsPreferencesPackage data) {
            // Neither environment nor data is checked for null, and a NullReferenceException from
            // either one is not wrapped in DataWriteException.
            try {
                // The ids sequence is handed to the DSO as it is and is only enumerated when
                // Encode runs.
                var preferenceDsoToSave = new CaldaVex.Core.FrontEnd.UserServices.Preferences.RepositoryDsos.V191.V191OpenConversationsPreferencesPackageDso {
                    OpenConversationIds = data.OpenConversationIds
                };

                // Encoding happens before saving, so a serialization or translation failure means
                // nothing was saved.
                var preferencesString = this.repositoryTranslator.Encode(preferenceDsoToSave);

                await environment.SaveCustomPreferenceAsync(this.preferencesKey, preferencesString);
            } catch(SerializationException e) {
                var message = "Could not write open conversations preferences to custom preferences with key '" + this.preferencesKey + "' as the data could not be serialized. See inner exception for details.";
                var exception = new DataWriteException<WritePreferencesFailureReason>(message, e, WritePreferencesFailureReason.InvalidData);
                throw exception;
            } catch(RepositoryTranslationException e) {
                var message = "Could not write open conversations preferences to custom preferences with key '" + this.preferencesKey + "' as the data could not be translated. See inner exception for details.";
                var exception = new DataWriteException<WritePreferencesFailureReason>(message, e, WritePreferencesFailureReason.InvalidData);
                throw exception;
            } catch(ObjectDisposedException e) {
                var message = "Could not write preferences for key '" + this.preferencesKey + "' as the environment has been disposed.";
                var exception = new DataWriteException<WritePreferencesFailureReason>(message, e, WritePreferencesFailureReason.Unknown);
                throw exception;
            } catch(InvalidOperationException e) {
                var message = "Could not write preferences for key '" + this.preferencesKey + "' as the environment cannot be written to in its current state. See the inner exception for details.";
                var exception = new DataWriteException<WritePreferencesFailureReason>(message, e, WritePreferencesFailureReason.Unknown);
                throw exception;
            } catch(NotSupportedException e) {
                var message = "Could not write preferences for key '" + this.preferencesKey + "' as the environment does not support saving preferences.";
                var exception = new DataWriteException<WritePreferencesFailureReason>(message, e, WritePreferencesFailureReason.Unknown);
                throw exception;
            } catch(PreferencesSaveException ex) {
                var message = "Could not write preferences for key '" + this.preferencesKey + "' as the environment failed to save preferences. See the inner exception for details.";
                WritePreferencesFailureReason reason;
                // Conflict is kept as Conflict. InvalidData and InvalidArguments both become
                // InvalidData. Every other code becomes Unknown.
                switch(ex.FailureReason) {
                    case PreferencesOperationFailureReason.Conflict:
                        reason = WritePreferencesFailureReason.Conflict;
                        break;

                    case PreferencesOperationFailureReason.InvalidData:
                    case PreferencesOperationFailureReason.InvalidArguments:
                        reason = WritePreferencesFailureReason.InvalidData;
                        break;

                    default:
                        reason = WritePreferencesFailureReason.Unknown;
                        break;
                }

                var exception = new DataWriteException<WritePreferencesFailureReason>(message, ex, reason);
                throw exception;
            } catch(TimeoutException e) {
                var message = "Could not write preferences for key '" + this.preferencesKey + "' as the operation timed out.";
                var exception = new DataWriteException<WritePreferencesFailureReason>(message, e, WritePreferencesFailureReason.Unknown);
                throw exception;
            }
        }
    }
}

/*
 * Turns a V164 preferences package into a string and saves it under a fixed key in the writable
 * preferences environment. WriteAsync calls EncodePreferences, which maps each contact and group
 * to repository DSOs and passes them to the injected translator. The encoded string is then handed
 * to SaveCustomPreferenceAsync. Known environment failures are rewrapped as DataWriteException
 * with a failure reason, while the original exception is kept as the inner exception. The class
 * holds no mutable state beyond the translator it receives in the constructor.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.FrontEnd.Mobile.Preferences.RepositoryDsos.V164;
using CaldaVex.Core.FrontEnd.UserServices;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.V164
{
    /// <summary>
    /// Encodes a V164 package and saves it under the same key the reader uses. Service failures are
    /// rethrown as DataWriteException.
    /// </summary>
    internal sealed class V164PreferencesWriter : IWriter<IWritableCustomPreferencesEnvironment, V164PreferencesPackage>
    {
        /// <summary>
        /// Same literal as the reader's key. Changing only one of them leaves saved settings
        /// unreadable, because the reader would load from a different key.
        /// </summary>
        private const string PreferenceKey = "mobile164";

        /// <summary>
        /// Used only by EncodePreferences. It is set once in the constructor and never replaced.
        /// </summary>
        private readonly IRepositoryTranslator repositoryTranslator;

        public V164PreferencesWriter(IRepositoryTranslator repositoryTranslator)
        {
            AssertionHelper.NotNull(repositoryTranslator, nameof(repositoryTranslator));

            this.repositoryTranslator = repositoryTranslator;
        }

        /// <summary>
        /// The data is encoded before the save call, so translator failures other than
        /// SerializationException come out unwrapped.
        /// </summary>
        public async Task WriteAsync(IWritableCustomPreferencesEnvironment environment, V164PreferencesPackage data)
        {
            try
            {
                // EncodePreferences runs inside this try. So an ObjectDisposed, InvalidOperation,
                // NotSupported or Timeout exception raised while encoding is also wrapped, with
                // the environment-related messages below.
                await environment.SaveCustomPreferenceAsync(PreferenceKey, EncodePreferences(data));
            }
            catch (ObjectDisposedException exception)
            {
                throw new DataWriteException<WritePreferencesFailureReason>($"Could not write preferences for key '{PreferenceKey}' as the environment has been disposed.", exception, WritePreferencesFailureReason.Unknown);
            }
            catch (InvalidOperationException exception)
            {
                throw new DataWriteException<WritePreferencesFailureReason>($"Could not write preferences for key '{PreferenceKey}' as the environment cannot be written to in its current state. See the inner exception for details.", exception, WritePreferencesFailureReason.Unknown);
            }
            catch (NotSupportedException exception)
            {
                throw new DataWriteException<WritePreferencesFailureReason>($"Could not write preferences for key '{PreferenceKey}' as the environment does not support saving preferences.", exception, WritePreferencesFailureReason.Unknown);
            }
            catch (PreferencesSaveException saveException)
            {
                // Failure codes not listed below stay Unknown.
                WritePreferencesFailureReason reason = WritePreferencesFailureReason.Unknown;

                // Only the service's failure code decides the reason. For example, a
                // PreferencesSaveException carrying Conflict becomes a DataWriteException with
                // reason Conflict.
                switch (saveException.FailureReason)
                {
                    case PreferencesOperationFailureReason.Conflict:
                        reason = WritePreferencesFailureReason.Conflict;
                        break;
                    // Invalid data and an item too large for the store are both reported as
                    // invalid data.
                    case PreferencesOperationFailureReason.InvalidData:
                    case PreferencesOperationFailureReason.InvalidArguments:
                        reason = WritePreferencesFailureReason.InvalidData;
                        break;
                }

                // The save exception is passed as the inner exception, so its original failure
                // code is still available to callers.
                throw new DataWriteException<WritePreferencesFailureReason>($"Could not write preferences for key '{PreferenceKey}' as the environment failed to save preferences. See the inner exception for details.", saveException, reason);
            }
            catch (TimeoutException exception)
            {
                throw new DataWriteException<WritePreferencesFailureReason>($"Could not write preferences for key '{PreferenceKey}' as the operation timed out.", exception, WritePreferencesFailureReason.Unknown);
            }
        }

        private static GroupPreferencesDso ConvertGroupPreference(V164GroupPreference groupPreference)
        {
            AssertionHelper.NotNull(groupPreference, nameof(groupPreference));
            // LastReadId is copied along with Id and Name so the reader's group decoding can
            // restore it. Contacts carry only Id and Name.
            return new GroupPreferencesDso { Id = groupPreference.Id, Name = groupPreference.Name, LastReadId = groupPreference.LastReadId };
        }

        private static ContactPreferencesDso ConvertContactPreference(V164ContactPreference contactPreference)
        {
            AssertionHelper.NotNull(contactPreference, nameof(contactPreference));
            return new ContactPreferencesDso { Id = contactPreference.Id, Name = contactPreference.Name };
        }

        /// <summary>
        /// Builds the repository DTO and encodes it. On a serialization error it logs and throws
        /// a DataWriteException, so nothing is saved.
        /// </summary>
        private string EncodePreferences(V164PreferencesPackage package)
        {
            // Checked before the DSO is built, so a null package never reaches the translator.
            AssertionHelper.NotNull(package, nameof(package));

            try
            {
                // The lists are still deferred Select sequences here and are enumerated by the
                // translator during encoding.
                var repositoryPackageDso = new PreferencesPackageDso
                {
                    ContactsPreferences = package.ContactsPreferences.Select(ConvertContactPreference),
                    GroupsPreferences = package.GroupsPreferences.Select(ConvertGroupPreference)
                };

                // The deferred Select sequences are enumerated during this call. A null contact or
                // group therefore fails the NotNull check in the Convert methods here, not when
                // the DSO is created.
                return repositoryTranslator.Encode(repositoryPackageDso);
            }
            catch (SerializationException exception)
            {
                // The error is logged at verbose level before rethrowing. The InvalidData reason
                // matches how the reader reports serialization errors when decoding.
                Logger.Verbose("Encountered a serialization error while trying to serialize V16.4 chat preferences.", exception);
                throw new DataWriteException<WritePreferencesFailureReason>($"Could not write preferences for key '{PreferenceKey}' as the preferences could not be encoded. See the inner exception for details.", exception, WritePreferencesFailureReason.InvalidData);
            }
        }
    }
}

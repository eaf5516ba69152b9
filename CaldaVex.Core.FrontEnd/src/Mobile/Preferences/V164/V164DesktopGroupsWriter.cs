using System;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.Mobile.Preferences.RepositoryDsos.V162;
using CaldaVex.Core.FrontEnd.Mobile.Preferences.RepositoryDsos.V164;
using CaldaVex.Core.FrontEnd.Mobile.Preferences.V162;
using CaldaVex.Core.FrontEnd.UserServices;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.V164
{
    /// <summary>
    /// A <see cref="IWriter{TEnvironment,TData}"/> that writes v16.4 mobile desktop groups preferences
    /// to a <see cref="IWritableCustomPreferencesEnvironment"/>.
    /// </summary>
    internal sealed class V164DesktopGroupsWriter : IWriter<IWritableCustomPreferencesEnvironment, V164DesktopGroupsPackage>
    {
        private readonly IRepositoryTranslator repositoryTranslator;
        /// <summary>
        /// Must match V164DesktopGroupsReader's key so saved groups can be read back.
        /// </summary>
        private const string PreferenceKey = "DesktopGroups164";

        /// <summary>
        /// Creates a new <see cref="V164DesktopGroupsWriter"/> for writing V16.4 mobile desktop groups.
        /// </summary>
        /// <param name="repositoryTranslator">Responsible for encoding the V16.4 mobile desktop groups.</param>
        public V164DesktopGroupsWriter(IRepositoryTranslator repositoryTranslator)
        {
            AssertionHelper.NotNull(repositoryTranslator, nameof(repositoryTranslator));
            this.repositoryTranslator = repositoryTranslator;
        }

        /// <summary>
        /// Writes the V16.4 mobile desktop groups package to the specified <see cref="IWritableCustomPreferencesEnvironment"/> asynchronously.
        /// </summary>
        /// <param name="environment">The environment to write.</param>
        /// <param name="data">The V16.4 mobile desktop groups to write.</param>
        /// <returns>The task to write.</returns>
        /// <exception cref="DataWriteException">Failed to write the specified V16.4 mobile desktop groups to the environment.</exception>
        public async Task WriteAsync(IWritableCustomPreferencesEnvironment environment, V164DesktopGroupsPackage data)
        {
            AssertionHelper.NotNull(environment, nameof(environment));

            // Encoding and saving share one try, so the listed exceptions from either are rethrown
            // as DataWriteException.
            try
            {
                string encodedPreferences = EncodePreferences(data);
                await environment.SaveCustomPreferenceAsync(PreferenceKey, encodedPreferences);
            }
            catch (ObjectDisposedException ex)
            {
                throw new DataWriteException<WritePreferencesFailureReason>($"Could not write preferences for key '{PreferenceKey}' as the environment has been disposed.", ex, WritePreferencesFailureReason.Unknown);
            }
            catch (InvalidOperationException ex)
            {
                throw new DataWriteException<WritePreferencesFailureReason>($"Could not write preferences for key '{PreferenceKey}' as the environment cannot be written to in its current state. See the inner exception for details.", ex, WritePreferencesFailureReason.Unknown);
            }
            catch (NotSupportedException ex)
            {
                throw new DataWriteException<WritePreferencesFailureReason>($"Could not write preferences for key '{PreferenceKey}' as the environment does not support saving preferences.", ex, WritePreferencesFailureReason.Unknown);
            }
            catch (PreferencesSaveException ex)
            {
                // Conflict maps to Conflict, malformed or invalid data to InvalidData, and
                // anything else stays Unknown.
                var failureReason = WritePreferencesFailureReason.Unknown;
                switch (ex.FailureReason)
                {
                    case PreferencesOperationFailureReason.Conflict:
                        failureReason = WritePreferencesFailureReason.Conflict;
                        break;
                    case PreferencesOperationFailureReason.InvalidData:
                    case PreferencesOperationFailureReason.InvalidArguments:
                        failureReason = WritePreferencesFailureReason.InvalidData;
                        break;
                }
                throw new DataWriteException<WritePreferencesFailureReason>($"Could not write preferences for key '{PreferenceKey}' as the environment failed to save preferences. See the inner exception for details.", ex, failureReason);
            }
            catch (TimeoutException ex)
            {
                throw new DataWriteException<WritePreferencesFailureReason>($"Could not write preferences for key '{PreferenceKey}' as the operation timed out.", ex, WritePreferencesFailureReason.Unknown);
            }
        }

        /// <summary>
        /// A null group in the package fails here, during encoding.
        /// </summary>
        private static DesktopGroupDso ConvertDesktopGroup(V162DesktopGroup desktopGroup)
        {
            AssertionHelper.NotNull(desktopGroup, nameof(desktopGroup));

            return new DesktopGroupDso
            {
                GroupId = desktopGroup.GroupId,
                GroupName = desktopGroup.GroupName
            };
        }

        private string EncodePreferences(V164DesktopGroupsPackage package)
        {
            AssertionHelper.NotNull(package, nameof(package));

            try
            {
                // The Select is lazy, so each group is converted while the translator enumerates
                // the sequence.
                var packageDso = new DesktopGroupsPackageDso
                {
                    DesktopGroups = package.DesktopGroups.Select(ConvertDesktopGroup)
                };

                return repositoryTranslator.Encode(packageDso);
            }
            catch (SerializationException ex)
            {
                // A serialization error is logged and rethrown as DataWriteException, so WriteAsync
                // saves nothing under the key.
                Logger.Verbose("Encountered a serialization error while trying to serialize V16.2 chat preferences.", ex);
                throw new DataWriteException<WritePreferencesFailureReason>($"Could not write preferences for key '{PreferenceKey}' as the preferences could not be encoded. See the inner exception for details.", ex, WritePreferencesFailureReason.Unknown);
            }
        }
    }
}

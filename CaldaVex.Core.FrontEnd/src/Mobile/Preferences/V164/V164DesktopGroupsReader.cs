/*
 * Reads v16.4 mobile desktop groups that are stored as one encoded string under the custom
 * preference key DesktopGroups164. IsReadableAsync loads that string and turns a missing or empty
 * value, or any of five known load exceptions, into a rejection instead of an exception. ReadAsync
 * calls IsReadableAsync first, then loads the string a second time. It decodes the string with the
 * injected repository translator into a DesktopGroupsPackageDso and maps each group into a
 * V162DesktopGroup. Load and decode failures in ReadAsync surface as DataReadException tagged with
 * a ReadPreferencesFailureReason.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.Mobile.Preferences.RepositoryDsos.V162;
using CaldaVex.Core.FrontEnd.Mobile.Preferences.RepositoryDsos.V164;
using CaldaVex.Core.FrontEnd.UserServices;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;
using V162DesktopGroup = CaldaVex.Core.FrontEnd.Mobile.Preferences.V162.V162DesktopGroup;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.V164
{
    /// <summary>
    /// A <see cref="IReader{TEnvironment,TData}"/> that reads V16.4 mobile desktop groups preferences
    /// from a <see cref="IReadableCustomPreferencesEnvironment"/>.
    /// </summary>
    internal sealed class V164DesktopGroupsReader : IReader<IReadableCustomPreferencesEnvironment, V164DesktopGroupsPackage>
    {
        /// <summary>
        /// Every status, rejection and result this reader returns shares this description, so
        /// callers can see which read operation produced them.
        /// </summary>
        private static readonly IReadOperationDescription ReadOperationDescription = new ReadOperationDescription("Read Mobile Desktop Groups v16.4");
        /// <summary>
        /// V164DesktopGroupsWriter saves under the same key, so the two values must be changed
        /// together or written groups can no longer be read.
        /// </summary>
        private const string PreferenceKey = "DesktopGroups164";
        private const string OperationName = "Read Mobile Desktop Groups v16.4";

        /// <summary>
        /// Decodes the stored string into a DesktopGroupsPackageDso and is fixed at construction.
        /// </summary>
        private readonly IRepositoryTranslator repositoryTranslator;

        /// <summary>
        /// Creates a new <see cref="V164DesktopGroupsReader"/> for reading V16.4 mobile desktop groups.
        /// </summary>
        /// <param name="repositoryTranslator">Responsible for decoding the V16.4 mobile desktop groups.</param>
        public V164DesktopGroupsReader(IRepositoryTranslator repositoryTranslator)
        {
            AssertionHelper.NotNull(repositoryTranslator, nameof(repositoryTranslator));
            this.repositoryTranslator = repositoryTranslator;
        }

        /// <summary>
        /// Determines if the specified <see cref="IReadableCustomPreferencesEnvironment"/> is readable by this reader.
        /// An unreadable environment does not contain V16.4 mobile desktop groups.
        /// </summary>
        /// <param name="environment">The environment to check.</param>
        /// <returns>The <see cref="ReadableStatus"/> for the specified environment.</returns>
        public async Task<ReadableStatus> IsReadableAsync(IReadableCustomPreferencesEnvironment environment)
        {
            AssertionHelper.NotNull(environment, nameof(environment));

            // Only the five exception types caught below become rejections; any other exception
            // from the environment propagates to the caller.
            try
            {
                string preferencesValue = await environment.LoadCustomPreferenceAsync(PreferenceKey);
                if (string.IsNullOrEmpty(preferencesValue))
                {
                    string reason = $"The value for the preferences with the expected key '{PreferenceKey}' is '{(preferencesValue == null ? "<none>" : "<empty>")}'.";
                    return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
                }
            }
            catch (ObjectDisposedException)
            {
                // A disposed environment is reported as a rejection here, whereas ReadAsync throws
                // for the same case.
                string reason = $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment has been disposed.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
            }
            catch (InvalidOperationException)
            {
                string reason = $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment cannot load preferences in its current state.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
            }
            catch (NotSupportedException)
            {
                string reason = $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment does not support loading preferences.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
            }
            catch (PreferencesLoadException loadException)
            {
                // The environment's FailureReason code goes into the reason text, so the rejection
                // records why the load failed.
                string reason = $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment encountered an error with code '{loadException.FailureReason}'.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
            }
            catch (TimeoutException)
            {
                string reason = $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the operation to load preferences timed out.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
            }

            // This is reached only when a non-empty value was loaded, and that value is discarded,
            // so ReadAsync has to load it again.
            return new ReadableStatus(ReadOperationDescription);
        }

        /// <summary>
        /// Reads V16.4 mobile desktop groups from the specified <see cref="IReadableCustomPreferencesEnvironment"/> asynchronously.
        /// </summary>
        /// <param name="environment">The environment to read V16.4 mobile desktop groups.</param>
        /// <returns>The task to read.</returns>
        /// <exception cref="ArgumentException">The specified environment is unreadable by this reader and the reason why can be found at the end of the exception message.</exception>
        /// <exception cref="DataReadException">Failed to read V16.4 mobile desktop groups from the specified environment.</exception>
        public async Task<ReadResult<V164DesktopGroupsPackage>> ReadAsync(IReadableCustomPreferencesEnvironment environment)
        {
            AssertionHelper.NotNull(environment, nameof(environment));

            // Readability is checked first, so an absent value or a known load failure is reported
            // as ArgumentException and never reaches the decoder.
            ReadableStatus readableState = await IsReadableAsync(environment);
            if (!readableState.IsReadable)
            {
                // string.Join renders each rejected operation with its ToString, which gives a
                // comma-separated list of every rejection.
                throw new ArgumentException($"This reader cannot read the environment due to '{string.Join(",", readableState.RejectedOperations)}'.");
            }

            try
            {
                // This load is separate from the one inside IsReadableAsync, and it is this
                // result, not the earlier one, that gets decoded.
                string preferenceString = await environment.LoadCustomPreferenceAsync(PreferenceKey);
                V164DesktopGroupsPackage package = DecodeV164DesktopGroups(preferenceString);
                return new ReadResult<V164DesktopGroupsPackage>(package, ReadOperationDescription);
            }
            catch (ObjectDisposedException ex)
            {
                // These catch clauses mirror the ones in IsReadableAsync, but here each failure is
                // thrown as DataReadException with the original kept as the inner exception.
                throw new DataReadException<ReadPreferencesFailureReason>($"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment has been disposed.", ex, ReadPreferencesFailureReason.Unknown);
            }
            catch (InvalidOperationException ex)
            {
                throw new DataReadException<ReadPreferencesFailureReason>($"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment cannot load preferences in its current state. See the inner exception for details.", ex, ReadPreferencesFailureReason.Unknown);
            }
            catch (NotSupportedException ex)
            {
                throw new DataReadException<ReadPreferencesFailureReason>($"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment does not support loading preferences.", ex, ReadPreferencesFailureReason.Unknown);
            }
            catch (PreferencesLoadException ex)
            {
                // Only a load failure whose reason is InvalidData maps to
                // ReadPreferencesFailureReason.InvalidData; every other PreferencesLoadException
                // is reported as Unknown.
                throw new DataReadException<ReadPreferencesFailureReason>($"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment encountered an error. See the inner exception for details.", ex, ex.FailureReason == PreferencesOperationFailureReason.InvalidData ? ReadPreferencesFailureReason.InvalidData : ReadPreferencesFailureReason.Unknown);
            }
            catch (TimeoutException ex)
            {
                throw new DataReadException<ReadPreferencesFailureReason>($"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the operation to load preferences timed out.", ex, ReadPreferencesFailureReason.Unknown);
            }
        }

        /// <summary>
        /// Select is deferred, so DecodeDesktopGroupDso, including its null check on each group,
        /// runs when DesktopGroups is enumerated. That happens after DecodeV164DesktopGroups has
        /// returned, outside its catch clauses.
        /// </summary>
        private static V164DesktopGroupsPackage GetDesktopGroupsPackage(DesktopGroupsPackageDso repositoryDso)
        {
            AssertionHelper.NotNull(repositoryDso, nameof(repositoryDso));
            return new V164DesktopGroupsPackage(repositoryDso.DesktopGroups.Select(DecodeDesktopGroupDso));
        }

        private static V162DesktopGroup DecodeDesktopGroupDso(DesktopGroupDso desktopGroupDso)
        {
            AssertionHelper.NotNull(desktopGroupDso, nameof(desktopGroupDso));
            // Copies GroupId and GroupName unchanged; no other field of the DSO is read.
            return new V162DesktopGroup(desktopGroupDso.GroupId, desktopGroupDso.GroupName);
        }

        private V164DesktopGroupsPackage DecodeV164DesktopGroups(string desktopGroupsString)
        {
            // A null string fails here, although IsReadableAsync has already filtered null and
            // empty values on its own earlier load.
            AssertionHelper.NotNull(desktopGroupsString, nameof(desktopGroupsString));

            try
            {
                // Decoding and building the package are the only steps inside this try, so only
                // translator failures of the two types below are rewrapped.
                return GetDesktopGroupsPackage(repositoryTranslator.Decode<DesktopGroupsPackageDso>(desktopGroupsString));
            }
            catch (SerializationException ex)
            {
                string message;
                // An InvalidCastException inside the serialization error selects the alpha-version
                // message; in either case the failure reason is InvalidData, because the stored
                // text could not be turned into the DSO.
                if (ex.InnerException is InvalidCastException)
                {
                    message = "Could not deserialize V162 preferences as they appear to be from an alpha version. See the inner exception for details.";
                }
                else
                {
                    message = "Could not deserialize V162 mobile preferences. See the inner exception for details.";
                }
                throw new DataReadException<ReadPreferencesFailureReason>(message, ex, ReadPreferencesFailureReason.InvalidData);
            }
            catch (RepositoryTranslationException ex)
            {
                // Unlike a serialization error, a translation failure is reported with reason
                // Unknown.
                throw new DataReadException<ReadPreferencesFailureReason>("Could not deserialize V162 mobile preferences as the repository data could not be translated. See the inner exception for details.", ex, ReadPreferencesFailureReason.Unknown);
            }
        }
    }
}

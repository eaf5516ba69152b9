/*
 * Reads the web client preferences stored under one fixed custom-preference key and turns them
 * into a V167WebClientPreferencesPackage. IsReadableAsync loads the raw string and returns a
 * rejection instead of throwing when the value is null, empty or cannot be loaded. ReadAsync runs
 * that check first and throws ArgumentException if it rejects, then loads the string again and
 * decodes it. Decoding sends the string through the injected repository translator into a DSO, and
 * its two enum fields are then mapped one by one onto the package's enums. Load and decode
 * failures leave ReadAsync as DataReadException tagged with a ReadPreferencesFailureReason.
 */
using System;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;
using CaldaVex.Core.FrontEnd.Web.Preferences.RepositoryDsos.V167;

namespace CaldaVex.Core.FrontEnd.Web.Preferences.V167 {

    internal sealed class V167WebClientPreferencesReader : IReader<IReadableCustomPreferencesEnvironment, V167WebClientPreferencesPackage> {
        
        /// <summary>
        /// The storage key whose value holds the whole encoded package; every load and every
        /// message in this class uses it.
        /// </summary>
        private const string PreferenceKey = "mlweb.preferences.v167";
        private const string OperationName = "Read Web Client Preferences v16.7";
        /// <summary>
        /// One shared description goes on accepted statuses, rejections and successful results
        /// alike, so callers see the same operation name for every outcome.
        /// </summary>
        private static readonly IReadOperationDescription ReadOperationDescription = new ReadOperationDescription(OperationName);

        /// <summary>
        /// Turns the stored string into a DSO in DecodeV167Preferences; the constructor rejects
        /// null through AssertionHelper, so later reads can rely on it being set.
        /// </summary>
        private readonly IRepositoryTranslator repositoryTranslator;
        public V167WebClientPreferencesReader(IRepositoryTranslator repositoryTranslator) {
            AssertionHelper.NotNull(repositoryTranslator, nameof(repositoryTranslator));
            this.repositoryTranslator = repositoryTranslator;
        }
        
        public async Task<ReadableStatus> IsReadableAsync(IReadableCustomPreferencesEnvironment environment) {
            AssertionHelper.NotNull(environment, nameof(environment));

            try {
                // The load is awaited inside the try, so a failure thrown directly or carried by
                // the returned task reaches the catch blocks below and becomes a rejection rather
                // than an exception.
                var packageString = await environment.LoadCustomPreferenceAsync(PreferenceKey);
                if (packageString == null || string.IsNullOrEmpty(packageString)) {
                    string detail = $"The value for the preferences with the expected key '{PreferenceKey}' is '{(packageString == null ? "<none>" : "<empty>")}'.";
                    var readOperationRejection = new ReadOperationRejection(ReadOperationDescription, detail);
                    return new ReadableStatus(readOperationRejection);
                }
            } catch (ObjectDisposedException) {
                var detail = $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment has been disposed.";
                var readOperationRejection = new ReadOperationRejection(ReadOperationDescription, detail);
                return new ReadableStatus(readOperationRejection);
            } catch (InvalidOperationException) {
                var detail = $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment cannot load preferences in its current state.";
                var readOperationRejection = new ReadOperationRejection(ReadOperationDescription, detail);
                return new ReadableStatus(readOperationRejection);
            } catch (NotSupportedException) {
                var detail = $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment does not support loading preferences.";
                var readOperationRejection = new ReadOperationRejection(ReadOperationDescription, detail);
                return new ReadableStatus(readOperationRejection);
            } catch (PreferencesLoadException e) {
                var detail = $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment encountered an error with code '{e.FailureReason}'.";
                var readOperationRejection = new ReadOperationRejection(ReadOperationDescription, detail);
                return new ReadableStatus(readOperationRejection);
            } catch (TimeoutException) {
                var detail = $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the operation to load preferences timed out.";
                var readOperationRejection = new ReadOperationRejection(ReadOperationDescription, detail);
                return new ReadableStatus(readOperationRejection);
            }

            // This line is reached only when a non-empty string came back, and the status then
            // carries the description instead of a rejection. The string is not decoded here, so a
            // readable status does not promise that ReadAsync will decode it.
            return new ReadableStatus(ReadOperationDescription);
        }
        
        public async Task<ReadResult<V167WebClientPreferencesPackage>> ReadAsync(IReadableCustomPreferencesEnvironment environment) {
            AssertionHelper.NotNull(environment, nameof(environment));

            // Check the environment is read-able.
            var isReadableStatus = await IsReadableAsync(environment);
            // A rejection becomes an ArgumentException that lists the rejected operations joined
            // with commas, so a caller who skips IsReadableAsync gets a thrown error instead of a
            // status.
            if (!isReadableStatus.IsReadable) {
                throw new ArgumentException($"This reader cannot read the environment due to '{string.Join(",", isReadableStatus.RejectedOperations)}'.");
            }

            try {
                // The value is loaded again instead of being reused from the check, so the same
                // load failures can happen here. Each one is wrapped in DataReadException, with
                // the original as the inner exception.
                var packageString = await environment.LoadCustomPreferenceAsync(PreferenceKey);
                return new ReadResult<V167WebClientPreferencesPackage>(DecodeV167Preferences(packageString), ReadOperationDescription);
            } catch (ObjectDisposedException e) {
                throw new DataReadException<ReadPreferencesFailureReason>($"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment has been disposed.", e, ReadPreferencesFailureReason.Unknown);
            } catch (InvalidOperationException e) {
                throw new DataReadException<ReadPreferencesFailureReason>($"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment cannot load preferences in its current state. See the inner exception for details.", e, ReadPreferencesFailureReason.Unknown);
            } catch (NotSupportedException e) {
                throw new DataReadException<ReadPreferencesFailureReason>($"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment does not support loading preferences.", e, ReadPreferencesFailureReason.Unknown);
            } catch (PreferencesLoadException e) {
                var failureReason = e.FailureReason == PreferencesOperationFailureReason.RequestFailure
                    ? ReadPreferencesFailureReason.Unknown
                    : ReadPreferencesFailureReason.Unknown;
                throw new DataReadException<ReadPreferencesFailureReason>($"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment encountered an error. See the inner exception for details.", e, failureReason);
            } catch (TimeoutException e) {
                throw new DataReadException<ReadPreferencesFailureReason>($"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the operation to load preferences timed out.", e, ReadPreferencesFailureReason.Unknown);
            }
        }

        /// <summary>
        /// The Decode methods throw ArgumentException for unknown enum values, and
        /// DecodeV167Preferences reports such data as DataReadException with InvalidData.
        /// </summary>
        private static V167WebClientPreferencesPackage GetPreferencesPackage(V167WebClientPreferencesPackageDso repositoryDso) {
            AssertionHelper.NotNull(repositoryDso, nameof(repositoryDso));

            // Each DSO field maps by name to the package enum; for example,
            // V167MessageLayoutTypeDso.TableLayout becomes V167MessageLayoutType.TableLayout.
            var messageLayoutType = DecodeMessageLayoutType(repositoryDso.MessageLayoutType);
            var markingAsReadModeType = DecodeMarkingAsReadModeType(repositoryDso.MarkingAsReadModeType);
            return new V167WebClientPreferencesPackage(messageLayoutType, markingAsReadModeType);
        }

        /// <summary>
        /// Each case is written out instead of using a numeric cast. A DSO value with no matching
        /// case, such as a number outside the declared members, falls to the default and throws
        /// instead of producing an undefined package enum.
        /// </summary>
        private static V167MarkingAsReadModeType DecodeMarkingAsReadModeType(V167MarkingAsReadModeTypeDso markingAsReadModeType) {
            switch (markingAsReadModeType) {
                case V167MarkingAsReadModeTypeDso.Automatic:
                    return V167MarkingAsReadModeType.Automatic;
                case V167MarkingAsReadModeTypeDso.Manual:
                    return V167MarkingAsReadModeType.Manual;
                default:
                    throw new ArgumentException($"Cannot convert marking as read mode type for unknown type '{markingAsReadModeType}'.");
            }
        }

        /// <summary>
        /// This works the same way as the marking-as-read decode: two named cases, and anything
        /// else throws ArgumentException with the value in the message.
        /// </summary>
        private static V167MessageLayoutType DecodeMessageLayoutType(V167MessageLayoutTypeDso messageLayoutType) {
            switch (messageLayoutType) {
                case V167MessageLayoutTypeDso.ParagraphLayout:
                    return V167MessageLayoutType.ParagraphLayout;
                case V167MessageLayoutTypeDso.TableLayout:
                    return V167MessageLayoutType.TableLayout;
                default:
                    throw new ArgumentException($"Cannot convert message layout type for unknown type '{messageLayoutType}'.");
            }
        }

        private V167WebClientPreferencesPackage DecodeV167Preferences(string preferencesString) {
            AssertionHelper.NotNull(preferencesString, nameof(preferencesString));

            try {
                // Translation and enum mapping both run inside this try, so a failure from either
                // step is caught below and rethrown as DataReadException.
                return GetPreferencesPackage(repositoryTranslator.Decode<V167WebClientPreferencesPackageDso>(preferencesString));
            } catch (SerializationException e) {
                // If the serialization failure wraps an InvalidCastException, the detail says the
                // data appears to come from an alpha version; otherwise a generic message is used.
                // Both cases are tagged InvalidData.
                var detail = e.InnerException is InvalidCastException
                    ? "Could not deserialize V167 preferences as they appear to be from an alpha version. See the inner exception for details."
                    : "Could not deserialize V167 web preferences. See the inner exception for details.";
                throw new DataReadException<ReadPreferencesFailureReason>(detail, e, ReadPreferencesFailureReason.InvalidData);
            } catch (RepositoryTranslationException e) {
                // A translator failure is tagged Unknown, unlike the serialization and mapping
                // failures, which are tagged InvalidData.
                throw new DataReadException<ReadPreferencesFailureReason>("Could not deserialize V167 web preferences as the repository data could not be translated. See the inner exception for details.", e, ReadPreferencesFailureReason.Unknown);
            } catch (ArgumentException e) {
                // Any ArgumentException thrown in the try, subclasses included, ends up here; the
                // unknown-value errors from the two Decode methods are the ones this class throws
                // itself.
                throw new DataReadException<ReadPreferencesFailureReason>("Could not decode V167 web preferences as they contain a value with no known mapping. See the inner exception for details.", e, ReadPreferencesFailureReason.InvalidData);
            }
        }

    }

}

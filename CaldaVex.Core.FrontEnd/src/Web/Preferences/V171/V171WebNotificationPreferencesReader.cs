/*
 * Loads one encoded string from a custom-preferences environment under a fixed versioned key,
 * decodes it with the injected translator into a repository DSO package, and converts that into
 * the in-memory notification preferences package. IsReadableAsync is the probe: it loads the value
 * and turns a null or empty value, or any of five recognized store exceptions, into a rejection
 * status instead of throwing. ReadAsync calls IsReadableAsync first, throws ArgumentException when
 * the probe rejects, then loads the value a second time and decodes it, rethrowing the same five
 * store exceptions as DataReadException. Conversion copies enum flags one at a time and picks each
 * custom preference's type from its concrete DSO class. Every status and result shares the one
 * static ReadOperationDescription, while each instance holds its own translator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;
using CaldaVex.Core.FrontEnd.Web.Preferences.RepositoryDsos.V171;

namespace CaldaVex.Core.FrontEnd.Web.Preferences.V171 {
    /// <summary>
    /// Reads the notification preferences saved under the versioned key. IsReadableAsync reports
    /// whether a value exists and can be loaded; ReadAsync loads and decodes it.
    /// </summary>
    internal sealed class V171WebNotificationPreferencesReader :
            IReader<IReadableCustomPreferencesEnvironment, V171WebNotificationPreferencesPackage> {
        /// <summary>
        /// Must match the writer's key.
        /// </summary>
        private const string PreferenceKey = "mlweb.notifications.v171";

        /// <summary>
        /// This text equals the one passed to ReadOperationDescription below. Keep the two in step.
        /// </summary>
        private const string OperationName = "Read Web Notification Preferences v17.2";

        /// <summary>
        /// Reports store failures and a missing or empty value as a rejection instead of throwing,
        /// so callers can try another reader.
        /// </summary>
        public async Task<ReadableStatus> IsReadableAsync(IReadableCustomPreferencesEnvironment environment) {
            // The null check sits outside the try, so a null environment fails the assertion
            // rather than producing a rejection.
            AssertionHelper.NotNull(environment, "environment");

            // Only the load runs inside this try. Exceptions of types other than the five caught
            // below propagate out of the probe unchanged.
            try {
                const string key = V171WebNotificationPreferencesReader.PreferenceKey;

                // The awaited load is the only call in the probe that can throw the caught store
                // exceptions. Its string is used just for the null-or-empty test and is then
                // discarded.
                var preferencesString = await environment.LoadCustomPreferenceAsync(key);

                if (String.IsNullOrEmpty(preferencesString)) {
                    var informationMessage = String.Concat(
                            "The value for the preferences with the expected key '",
                            V171WebNotificationPreferencesReader.PreferenceKey,
                            "' is '",
                            (preferencesString == null
                                    ? "<none>"
                                    : "<empty>"),
                            "'.");
                    // Every rejection names the shared operation description, so ReadAsync can
                    // list the rejected operations when it refuses to read.
                    var rejection = new ReadOperationRejection(V171WebNotificationPreferencesReader.ReadOperationDescription, informationMessage);
                    return new ReadableStatus(rejection);
                }
            }
            catch (ObjectDisposedException ex) {
                // Each catch below builds its own message but returns the same kind of rejection.
                // The caught exception itself is not attached, so only the text describes the
                // failure.
                var informationMessage = String.Format(
                    "The value for the preferences with the expected key '{0}' could not be loaded as the environment has been disposed.",
                     V171WebNotificationPreferencesReader.PreferenceKey);

                var rejection = new ReadOperationRejection(V171WebNotificationPreferencesReader.ReadOperationDescription, informationMessage);
                return new ReadableStatus(rejection);
            }
            catch (InvalidOperationException ex) {
                var informationMessage = String.Format(
                    "The value for the preferences with the expected key '{0}' could not be loaded as the environment cannot load preferences in its current state.",
                    V171WebNotificationPreferencesReader.PreferenceKey);

                var rejection = new ReadOperationRejection(V171WebNotificationPreferencesReader.ReadOperationDescription, informationMessage);
                return new ReadableStatus(rejection);
            }
            catch (NotSupportedException ex) {
                var informationMessage = String.Format(
                    "The value for the preferences with the expected key '{0}' could not be loaded as the environment does not support loading preferences.",
                    V171WebNotificationPreferencesReader.PreferenceKey);

                var rejection = new ReadOperationRejection(V171WebNotificationPreferencesReader.ReadOperationDescription, informationMessage);
                return new ReadableStatus(rejection);
            }
            catch (PreferencesLoadException ex) {
                // This is the only probe message that carries the store's failure reason,
                // formatted into the text as the second placeholder.
                var informationMessage = String.Format(
                    "The value for the preferences with the expected key '{0}' could not be loaded as the environment encountered an error with code '{1}'.",
                    V171WebNotificationPreferencesReader.PreferenceKey, ex.FailureReason);

                var rejection = new ReadOperationRejection(V171WebNotificationPreferencesReader.ReadOperationDescription, informationMessage);
                return new ReadableStatus(rejection);
            }
            catch (TimeoutException ex) {
                var informationMessage = String.Format(
                    "The value for the preferences with the expected key '{0}' could not be loaded as the operation to load preferences timed out.",
                    V171WebNotificationPreferencesReader.PreferenceKey);

                var rejection = new ReadOperationRejection(V171WebNotificationPreferencesReader.ReadOperationDescription, informationMessage);
                return new ReadableStatus(rejection);
            }
            // Reached only when a non-empty value was loaded. Its content is not checked here, so
            // it may still fail to decode.
            return new ReadableStatus(V171WebNotificationPreferencesReader.ReadOperationDescription);
        }

        /// <summary>
        /// Loads the value twice, once in IsReadableAsync and again here. A value removed or
        /// changed between the two calls is not caught by the readability check.
        /// </summary>
        public async Task<ReadResult<V171WebNotificationPreferencesPackage>> ReadAsync(IReadableCustomPreferencesEnvironment environment) {
            // Checked before the probe runs, so a null environment fails the assertion rather than
            // turning up as a rejection in the ArgumentException message.
            AssertionHelper.NotNull(environment, "environment");

            // The probe performs a full load of its own. A store that fails on this first load
            // yields the ArgumentException below, while a failure on the second load yields a
            // DataReadException.
            var readableStatus = await this.IsReadableAsync(environment);
            // Unreadable input is a caller error here, so it surfaces as ArgumentException rather
            // than DataReadException.
            if (!readableStatus.IsReadable)
                throw new ArgumentException("This reader cannot read the environment due to '" + String.Join(",", readableStatus.RejectedOperations) + "'.");

            // The try covers both the second load and decoding. Decode failures leave
            // DecodeV171Preferences as DataReadException and pass through the catches below unless
            // their type matches one of them.
            try {
                const string key = V171WebNotificationPreferencesReader.PreferenceKey;

                // This second load's result is the one decoded. The value seen by the probe is not
                // reused.
                var preferencesString = await environment.LoadCustomPreferenceAsync(key);

                // A null or empty value reaching decode fails the NotNull assertion or the
                // translator. Those errors are not among the caught types below.
                return new ReadResult<V171WebNotificationPreferencesPackage>(
                    this.DecodeV171Preferences(preferencesString),
                    V171WebNotificationPreferencesReader.ReadOperationDescription);
            }
            catch (ObjectDisposedException ex) {
                var exceptionMessage = String.Format(
                    "The value for the preferences with the expected key '{0}' could not be loaded as the environment has been disposed.",
                        V171WebNotificationPreferencesReader.PreferenceKey);
                // Disposal, invalid state, unsupported loading and timeout map to Unknown; only
                // the store exception below can yield InvalidData.
                throw new DataReadException<ReadPreferencesFailureReason>(exceptionMessage, ex,
                    ReadPreferencesFailureReason.Unknown);
            }
            catch (InvalidOperationException ex) {
                var exceptionMessage = String.Format(
                    "The value for the preferences with the expected key '{0}' could not be loaded as the environment cannot load preferences in its current state. See the inner exception for details.",
                        V171WebNotificationPreferencesReader.PreferenceKey);
                throw new DataReadException<ReadPreferencesFailureReason>(exceptionMessage, ex,
                    ReadPreferencesFailureReason.Unknown);
            }
            catch (NotSupportedException ex) {
                var exceptionMessage = String.Format(
                    "The value for the preferences with the expected key '{0}' could not be loaded as the environment does not support loading preferences.",
                        V171WebNotificationPreferencesReader.PreferenceKey);
                throw new DataReadException<ReadPreferencesFailureReason>(exceptionMessage, ex,
                    ReadPreferencesFailureReason.Unknown);
            }
            catch (PreferencesLoadException ex) {
                var exceptionMessage = String.Format(
                    "The value for the preferences with the expected key '{0}' could not be loaded as the environment encountered an error. See the inner exception for details.",
                        V171WebNotificationPreferencesReader.PreferenceKey);
                // On read, InvalidData from the store is reported as InvalidData, and every other
                // reason as Unknown. This differs from the writer's mapping.
                throw new DataReadException<ReadPreferencesFailureReason>(exceptionMessage, ex,
                    (ex.FailureReason == PreferencesOperationFailureReason.InvalidData)
                            ? ReadPreferencesFailureReason.InvalidData
                            : ReadPreferencesFailureReason.Unknown);
            }
            catch (TimeoutException ex) {
                var exceptionMessage = String.Format(
                    "The value for the preferences with the expected key '{0}' could not be loaded as the operation to load preferences timed out.",
                        V171WebNotificationPreferencesReader.PreferenceKey);
                throw new DataReadException<ReadPreferencesFailureReason>(exceptionMessage, ex,
                    ReadPreferencesFailureReason.Unknown);
            }
        }

        /// <summary>
        /// Assumes the decoded DSO and its custom preference list are non-null. Either being null
        /// fails an assertion.
        /// </summary>
        private static V171WebNotificationPreferencesPackage GetPreferencesPackage(V171WebNotificationPreferencesPackageDso repositoryDso) {
            // Reached only from DecodeV171Preferences, so a null DSO here means the translator
            // returned null for a non-empty value.
            AssertionHelper.NotNull(repositoryDso, "repositoryDso");

            // The constructor arguments are positional: custom list, then toast options, then
            // sound options. Both global converters return the same enum type, so swapping those
            // two still compiles.
            return new V171WebNotificationPreferencesPackage(
                    V171WebNotificationPreferencesReader.ConvertWebCustomNotificationPreferences(repositoryDso.CustomNotificationPreferences),
                    V171WebNotificationPreferencesReader.ConvertWebGlobalNotificationOptions(repositoryDso.GlobalToastNotificationOptions),
                    V171WebNotificationPreferencesReader.ConvertWebGlobalNotificationOptions(repositoryDso.GlobalSoundNotificationOptions)
                );
        }

        /// <summary>
        /// Lazy like the writer's version. An unrecognized DSO throws only when the returned
        /// package's sequence is enumerated, which may be well after ReadAsync returns.
        /// </summary>
        private static IEnumerable<IV171WebCustomNotificationPreference> ConvertWebCustomNotificationPreferences(
                IEnumerable<IV171WebCustomNotificationPreferenceDso> customNotificationPreferences) {
            // A null list fails here, inside GetPreferencesPackage and thus within the decode try,
            // but an assertion failure is not one of the exception types that try catches.
            AssertionHelper.NotNull(customNotificationPreferences, "customNotificationPreferences");

            // The conversion runs item by item each time the returned sequence is enumerated, so
            // an enumerated package converts its DSOs again on every pass.
            return customNotificationPreferences.Select(V171WebNotificationPreferencesReader.ConvertWebCustomNotificationPreference);
        }

        /// <summary>
        /// Mirrors the writer's dispatch. Only group and private DSOs are recognized, and any other
        /// kind throws ArgumentException.
        /// </summary>
        private static IV171WebCustomNotificationPreference ConvertWebCustomNotificationPreference(
                IV171WebCustomNotificationPreferenceDso webCustomNotificationPreference) {
            // A null entry in the stored list fails this assertion at enumeration time, not during
            // ReadAsync.
            AssertionHelper.NotNull(webCustomNotificationPreference, "webCustomNotificationPreference");

            {
                // The as-cast yields null for any other type, so each braced block tests one
                // concrete DSO class. The braces keep each cast variable local to its own test.
                var castCustomGroupNotificationPreference = webCustomNotificationPreference as V171WebCustomGroupNotificationPreferenceDso;
                if (castCustomGroupNotificationPreference != null) {
                    // The chat id and enabled flag are copied unchanged. Toast and sound options
                    // go through the group converter, which keeps Mentions.
                    return new V171WebCustomGroupNotificationPreference(
                        castCustomGroupNotificationPreference.ChatId,
                        castCustomGroupNotificationPreference.IsEnabled,
                        V171WebNotificationPreferencesReader.ConvertCustomGroupNotificationOptions(castCustomGroupNotificationPreference.ToastNotificationOptions),
                        V171WebNotificationPreferencesReader.ConvertCustomGroupNotificationOptions(castCustomGroupNotificationPreference.SoundNotificationOptions));
                }
            }

            {
                var castCustomPrivateNotificationPreference = webCustomNotificationPreference as V171WebCustomPrivateNotificationPreferenceDso;
                if (castCustomPrivateNotificationPreference != null) {
                    // Private preferences use the private converter, which has no Mentions case.
                    return new V171WebCustomPrivateNotificationPreference(
                        castCustomPrivateNotificationPreference.ChatId,
                        castCustomPrivateNotificationPreference.IsEnabled,
                        V171WebNotificationPreferencesReader.ConvertCustomPrivateNotificationOptions(castCustomPrivateNotificationPreference.ToastNotificationOptions),
                        V171WebNotificationPreferencesReader.ConvertCustomPrivateNotificationOptions(castCustomPrivateNotificationPreference.SoundNotificationOptions));
                }
            }

            {
                // The message embeds the DSO's ToString, so the text identifies the item only if
                // that type overrides it.
                var exceptionMessage = String.Format(
                    "Cannot create versioned custom notification preference for preference '{0}' as it is not recognized.",
                        webCustomNotificationPreference);
                // Because conversion is lazy, this ArgumentException is raised from whatever code
                // enumerates the package's custom preferences, outside ReadAsync's try.
                throw new ArgumentException(exceptionMessage, "webCustomNotificationPreference");
            }
        }

        /// <summary>
        /// Flag-by-flag copy from the stored enum. Bits without a matching case are dropped. For
        /// example, Alerts | Mentions maps to Alerts | Mentions.
        /// </summary>
        private static V171WebCustomGroupNotificationOptions ConvertCustomGroupNotificationOptions(V171WebCustomGroupNotificationOptionsDso mode) {
            // Starting from None means a stored value with none of the three flags set converts to
            // None. For example, AllMessages alone maps to AllMessages, and any other stored bits
            // are ignored.
            var notificationOptionsMode = V171WebCustomGroupNotificationOptions.None;

            // HasFlag is true only when every bit of the tested flag is present, so each flag is
            // tested and copied on its own, independently of the others.
            if (mode.HasFlag(V171WebCustomGroupNotificationOptionsDso.Alerts))
                notificationOptionsMode |= V171WebCustomGroupNotificationOptions.Alerts;

            if (mode.HasFlag(V171WebCustomGroupNotificationOptionsDso.AllMessages))
                notificationOptionsMode |= V171WebCustomGroupNotificationOptions.AllMessages;

            if (mode.HasFlag(V171WebCustomGroupNotificationOptionsDso.Mentions))
                notificationOptionsMode |= V171WebCustomGroupNotificationOptions.Mentions;

            return notificationOptionsMode;
        }

        /// <summary>
        /// Converts the stored private-chat options with the same flag-by-flag copy as the group
        /// converter, but for two flags only: Alerts and AllMessages. For example, Alerts |
        /// AllMessages maps to Alerts | AllMessages, and None stays None.
        /// </summary>
        private static V171WebCustomPrivateNotificationOptions ConvertCustomPrivateNotificationOptions(V171WebCustomPrivateNotificationOptionsDso mode) {
            var notificationOptionsMode = V171WebCustomPrivateNotificationOptions.None;

            if (mode.HasFlag(V171WebCustomPrivateNotificationOptionsDso.Alerts))
                notificationOptionsMode |= V171WebCustomPrivateNotificationOptions.Alerts;

            if (mode.HasFlag(V171WebCustomPrivateNotificationOptionsDso.AllMessages))
                notificationOptionsMode |= V171WebCustomPrivateNotificationOptions.AllMessages;

            return notificationOptionsMode;
        }

        /// <summary>
        /// Same per-flag mapping as the writer, in reverse, so the global options round-trip
        /// exactly for the five listed flags.
        /// </summary>
        private static V171WebGlobalNotificationOptions ConvertWebGlobalNotificationOptions(V171WebGlobalNotificationOptionsDso globalNotificationsOptionsType) {
            // Used for both the toast and the sound options of the package. For example, a stored
            // Ims | LiveStream converts to Ims | LiveStream.
            V171WebGlobalNotificationOptions globalNotificationOptions = V171WebGlobalNotificationOptions.None;
            if (globalNotificationsOptionsType.HasFlag(V171WebGlobalNotificationOptionsDso.Alerts))
                globalNotificationOptions |= V171WebGlobalNotificationOptions.Alerts;
            if (globalNotificationsOptionsType.HasFlag(V171WebGlobalNotificationOptionsDso.AllMessages))
                globalNotificationOptions |= V171WebGlobalNotificationOptions.AllMessages;
            if (globalNotificationsOptionsType.HasFlag(V171WebGlobalNotificationOptionsDso.Ims))
                globalNotificationOptions |= V171WebGlobalNotificationOptions.Ims;
            if (globalNotificationsOptionsType.HasFlag(V171WebGlobalNotificationOptionsDso.LiveStream))
                globalNotificationOptions |= V171WebGlobalNotificationOptions.LiveStream;
            if (globalNotificationsOptionsType.HasFlag(V171WebGlobalNotificationOptionsDso.Mentions))
                globalNotificationOptions |= V171WebGlobalNotificationOptions.Mentions;

            // The result never holds bits beyond the five flags tested above, whatever the stored
            // value contains.
            return globalNotificationOptions;
        }

        /// <summary>
        /// Decoding failures are reported with
        /// ReadNotificationPreferencesFailureReason.InvalidData, a different reason type from the
        /// store errors in ReadAsync.
        /// </summary>
        private V171WebNotificationPreferencesPackage DecodeV171Preferences(string preferencesString) {
            // ReadAsync passes the second load's value here without repeating the probe's
            // emptiness check, so a value removed between the two loads fails at this assertion.
            AssertionHelper.NotNull(preferencesString, "preferencesString");

            try {
                // The translator returns the DSO type named by the type argument. Its parse and
                // translation errors surface as the two exception types caught below.
                var repositoryDso = this.repositoryTranslator.Decode<V171WebNotificationPreferencesPackageDso>(preferencesString);
                // Package construction runs inside the try, but only its eager parts, the global
                // option flags and the null checks, run here. Custom preference DSOs are converted
                // later, when the sequence is enumerated.
                return V171WebNotificationPreferencesReader.GetPreferencesPackage(repositoryDso);
            }
            catch (SerializationException ex) {
                var exceptionMessage = String.Format(
                    "Cannot read notification preferences as the preferences could not be deserialized. See the inner exception for details.");
                // Both decode failures are reported as InvalidData with the original exception
                // kept as the inner exception, so callers can tell a corrupt value from a store
                // error only by the reason type.
                throw new DataReadException<ReadNotificationPreferencesFailureReason>(exceptionMessage, ex,
                    ReadNotificationPreferencesFailureReason.InvalidData);
            }
            catch (RepositoryTranslationException ex) {
                var exceptionMessage = String.Format(
                    "Cannot read notification preferences as the preferences could not be translated. See the inner exception for details.");
                throw new DataReadException<ReadNotificationPreferencesFailureReason>(exceptionMessage, ex,
                    ReadNotificationPreferencesFailureReason.InvalidData);
            }
        }

        /// <summary>
        /// Shared by every instance. Built once in the static constructor.
        /// </summary>
        private static readonly IReadOperationDescription ReadOperationDescription;

        /// <summary>
        /// The static constructor runs once, before the type is first used. Its text matches
        /// OperationName, so the two must be changed together.
        /// </summary>
        static V171WebNotificationPreferencesReader() => V171WebNotificationPreferencesReader.ReadOperationDescription = new ReadOperationDescription("Read Web Notification Preferences v17.2");

        /// <summary>
        /// Set once in the constructor and used only for Decode. Each instance may be given a
        /// different translator.
        /// </summary>
        private readonly IRepositoryTranslator repositoryTranslator;

        /// <summary>
        /// The translator must be supplied. Null fails here instead of at the first decode.
        /// </summary>
        public V171WebNotificationPreferencesReader(IRepositoryTranslator repositoryTranslator) {
            AssertionHelper.NotNull(repositoryTranslator, "repositoryTranslator");

            this.repositoryTranslator = repositoryTranslator;
        }
    }
}

using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;
using CaldaVex.Core.FrontEnd.Web.Preferences.RepositoryDsos.V191;
using System;
using System.Threading.Tasks;

namespace CaldaVex.Core.FrontEnd.Web.Preferences.V191
{
    /// <summary>
    /// Reader for reading v19.1 web client preferences.
    /// </summary>
    internal sealed class V191WebClientPreferencesReader : IReader<IReadableCustomPreferencesEnvironment, V191WebClientPreferencesPackage>
    {
        /// <summary>
        /// Initialises a default instance of the V191WebClientPreferencesReader class.
        /// </summary>
        /// <param name="repositoryTranslator">
        /// The repository translator used by the reader to translate data from repository data transfer objects.
        /// </param>
        public V191WebClientPreferencesReader(IRepositoryTranslator repositoryTranslator)
        {
            // The translator is required here rather than at decode time, so a reader can never
            // exist without one and DecodeV191Preferences need not check it again.
            AssertionHelper.NotNull(repositoryTranslator, "repositoryTranslator");
            this.repositoryTranslator = repositoryTranslator;
        }

        /// <summary>
        /// Checks that the provided environment is readable by the reader and provides status information regarding the result of the check.
        /// </summary>
        /// <param name="environment">
        /// The environment that is to be checked using the reader.
        /// </param>
        /// <returns>
        /// A task describing the asynchronous operation .
        /// The Result property will contain the status information indicating whether the environment is readable by the reader.
        /// </returns>
        public async Task<ReadableStatus> IsReadableAsync(IReadableCustomPreferencesEnvironment environment)
        {
            // Every load failure the store is expected to raise is turned into a rejection rather
            // than thrown, so callers can ask whether the preferences are readable without
            // handling exceptions.
            AssertionHelper.NotNull(environment, "environment");

            // Attempt to load the preferences and check whether or not they are populated

            try
            {
                // This load is only a probe; ReadAsync loads the value a second time, so the store
                // is hit twice on every successful read.
                var preferences = await environment.LoadCustomPreferenceAsync(PreferenceKey);

                if (string.IsNullOrEmpty(preferences))
                {
                    var reason = string.Format("The value for the preferences with the expected key '{0}' is '{1}'.", PreferenceKey, preferences == null ? "<none>" : "<empty>");
                    return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
                }
            }
            catch (ObjectDisposedException)
            {
                var reason = string.Format("The value for the preferences with the expected key '{0}' could not be loaded as the environment has been disposed.", PreferenceKey);
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
            }
            catch (InvalidOperationException)
            {
                var reason = string.Format("The value for the preferences with the expected key '{0}' could not be loaded as the environment cannot load preferences in its current state.", PreferenceKey);
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
            }
            catch (NotSupportedException)
            {
                var reason = string.Format("The value for the preferences with the expected key '{0}' could not be loaded as the environment does not support loading preferences.", PreferenceKey);
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
            }
            catch (PreferencesLoadException exception)
            {
                // The store's own failure code is written into the reason so the rejection still
                // carries why the load failed, even though no exception escapes.
                var reason = string.Format("The value for the preferences with the expected key '{0}' could not be loaded as the environment encountered an error with code '{1}'.", PreferenceKey, exception.FailureReason);
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
            }
            catch (TimeoutException)
            {
                var reason = string.Format("The value for the preferences with the expected key '{0}' could not be loaded as the operation to load preferences timed out.", PreferenceKey);
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
            }

            // Otherwise, the environment is readable

            return new ReadableStatus(ReadOperationDescription);
        }

        /// <summary>
        /// Reads the data available from the provided environment using the reader.
        /// </summary>
        /// <param name="environment">
        /// The environment from which data is to be read.
        /// </param>
        /// <returns>
        /// A task describing the asynchronous operation .
        /// The Result property will contain a ReadResult instance that describes the data that was read from the provided environment.
        /// </returns>
        public async Task<ReadResult<V191WebClientPreferencesPackage>> ReadAsync(IReadableCustomPreferencesEnvironment environment)
        {
            // Unlike IsReadableAsync, this method reports every problem by throwing, so callers
            // must either check readability first or handle the exceptions.
            AssertionHelper.NotNull(environment, "environment");

            // Check that the environment is readable and throw an exception if not

            var readableStatus = await IsReadableAsync(environment);

            // A rejection becomes an ArgumentException listing every rejected operation, which
            // keeps an unreadable environment apart from a load that fails later.
            if (!readableStatus.IsReadable)
            {
                throw new ArgumentException("This reader cannot read the environment due to '" + string.Join(", ", readableStatus.RejectedOperations) + "'.");
            }

            // Attempt to load the preferences from custom preferences

            try
            {
                // The value is loaded again because the probe's result is not kept; it may have
                // changed or failed since the check, hence the same catch blocks below.
                var preferences = await environment.LoadCustomPreferenceAsync(PreferenceKey);
                // Decoding errors are not caught here; they already leave DecodeV191Preferences as
                // DataReadException with the InvalidData reason.
                var package = DecodeV191Preferences(preferences);
                return new ReadResult<V191WebClientPreferencesPackage>(package, ReadOperationDescription);
            }
            catch (ObjectDisposedException exception)
            {
                var message = string.Format("The value for the preferences with the expected key '{0}' could not be loaded as the environment has been disposed.", PreferenceKey);
                throw new DataReadException<ReadPreferencesFailureReason>(message, exception, ReadPreferencesFailureReason.Unknown);
            }
            catch (InvalidOperationException exception)
            {
                var message = string.Format("The value for the preferences with the expected key '{0}' could not be loaded as the environment cannot load preferences in its current state. See the inner exception for details.", PreferenceKey);
                throw new DataReadException<ReadPreferencesFailureReason>(message, exception, ReadPreferencesFailureReason.Unknown);
            }
            catch (NotSupportedException exception)
            {
                var message = string.Format("The value for the preferences with the expected key '{0}' could not be loaded as the environment does not support loading preferences.", PreferenceKey);
                throw new DataReadException<ReadPreferencesFailureReason>(message, exception, ReadPreferencesFailureReason.Unknown);
            }
            catch (PreferencesLoadException exception)
            {
                var message = string.Format("The value for the preferences with the expected key '{0}' could not be loaded as the environment encountered an error. See the inner exception for details.", PreferenceKey);
                // Every store failure, like the other exceptions here, is reported as Unknown.
                var reason = ReadPreferencesFailureReason.Unknown;
                
                throw new DataReadException<ReadPreferencesFailureReason>(message, exception, reason);
            }
            catch (TimeoutException exception)
            {
                var message = string.Format("The value for the preferences with the expected key '{0}' could not be loaded as the operation to load preferences timed out.", PreferenceKey);
                throw new DataReadException<ReadPreferencesFailureReason>(message, exception, ReadPreferencesFailureReason.Unknown);
            }
        }

        /// <summary>
        /// Gets the preferences package from the provided repository data transfer object.
        /// </summary>
        /// <param name="repositoryDso">
        /// The repository DSO to retrieve the preferences package from.
        /// </param>
        /// <returns>
        /// The preferences package from the provided repository DSO.
        /// </returns>
        private static V191WebClientPreferencesPackage GetPreferencesPackage(V191WebClientPreferencesPackageDso repositoryDso)
        {
            // Each enum is mapped one value at a time rather than cast, so a stored value with no
            // v19.1 counterpart throws instead of passing through as an undefined enum.
            AssertionHelper.NotNull(repositoryDso, "repositoryDso");

            var v191MessageLayoutType = DecodeMessageLayoutType(repositoryDso.MessageLayoutType);
            var v191MarkingAsReadModeType = DecodeMarkingAsReadModeType(repositoryDso.MarkingAsReadModeType);
            var v191ConversationsOrderingMode = DecodeConversationsOrderingModeType(repositoryDso.ConversationsOrderingMode);
            var titlebarNotificationsEnabled = repositoryDso.TitlebarNotificationsEnabled;
            var hideOfflineContacts = repositoryDso.HideOfflineContacts;
            var showDayBreakHeaders = repositoryDso.ShowDayBreakHeaders;
            var messageDisplayMode = DecodeMessageDisplayMode(repositoryDso.MessageDisplayMode);
            var showUnreadConversationsAtTopOfDock = repositoryDso.ShowUnreadConversationsAtTopOfDock;
            var showDockProfilePictures = repositoryDso.ShowDockProfilePictures;
            var v191ContactsOrderingMode = DecodeContactsOrderingModeType(repositoryDso.ContactsOrderingMode);
            var playSoundNotificationsWhenFocused = repositoryDso.PlaySoundNotificationsWhenFocused;
            var playSoundNotificationsWhenSendingMessage = repositoryDso.PlaySoundNotificationsWhenSendingMessage;

            // The arguments are positional and several are adjacent bools, so keep this order in
            // step with the package constructor or settings will be silently swapped.
            return new V191WebClientPreferencesPackage(v191MessageLayoutType, v191MarkingAsReadModeType, v191ConversationsOrderingMode, titlebarNotificationsEnabled, hideOfflineContacts, showDayBreakHeaders, messageDisplayMode, showUnreadConversationsAtTopOfDock, showDockProfilePictures, v191ContactsOrderingMode, playSoundNotificationsWhenFocused, playSoundNotificationsWhenSendingMessage);
        }

        /// <summary>
        /// Converts the provided repository preferences layout type to a v191 message layout type
        /// </summary>
        /// <param name="messageLayoutTypeDso">
        /// The repository handler to convert message layout type from.
        /// </param>
        /// <returns>
        /// A v19.1 message layout type.
        /// </returns>
        private static V191MessageLayoutType DecodeMessageLayoutType(V191MessageLayoutTypeDso messageLayoutTypeDso)
        {
            // Any value not listed, including one outside the enum's declared range, falls through
            // to the throw below.
            switch (messageLayoutTypeDso)
            {
                case V191MessageLayoutTypeDso.ParagraphLayout: return V191MessageLayoutType.ParagraphLayout;
                case V191MessageLayoutTypeDso.TableLayout: return V191MessageLayoutType.TableLayout;
            }

            throw new ArgumentException(string.Format("Cannot convert marking as read mode type for unknown type '{0}'.", messageLayoutTypeDso));
        }

        /// <summary>
        /// Converts the provided repository preferences marking as read mode type to a v191 marking as read mode type
        /// </summary>
        /// <param name="markingAsReadModeTypeDso">
        /// The repository handler to convert marking as read mode type from.
        /// </param>
        /// <returns>
        /// A v19.1 marking as read mode type.
        /// </returns>
        private static V191MarkingAsReadModeType DecodeMarkingAsReadModeType(V191MarkingAsReadModeTypeDso markingAsReadModeTypeDso)
        {
            switch (markingAsReadModeTypeDso)
            {
                case V191MarkingAsReadModeTypeDso.Automatic: return V191MarkingAsReadModeType.Automatic;
                case V191MarkingAsReadModeTypeDso.Manual: return V191MarkingAsReadModeType.Manual;
            }

            throw new ArgumentException(string.Format("Cannot convert marking as read mode type for unknown type '{0}'.", markingAsReadModeTypeDso));
        }

        /// <summary>
        /// Converts the provided repository preferences conversations ordering mode to a v191 conversations ordering mode
        /// </summary>
        /// <param name="conversationsOrderingModeDso">
        /// The repository handler to convert conversations ordering mode from.
        /// </param>
        /// <returns>
        /// A v19.1 conversations ordering mode.
        /// </returns>
        private static V191ConversationsOrderingMode DecodeConversationsOrderingModeType(V191ConversationsOrderingModeDso conversationsOrderingModeDso)
        {
            switch (conversationsOrderingModeDso)
            {
                case V191ConversationsOrderingModeDso.MostRecentMessage: return V191ConversationsOrderingMode.MostRecentMessage;
                case V191ConversationsOrderingModeDso.Alphabetical: return V191ConversationsOrderingMode.Alphabetical;
            }

            throw new ArgumentException(string.Format("Cannot convert conversations ordering mode for unknown type '{0}'.", conversationsOrderingModeDso));
        }

        /// <summary>
        /// Converts the provided repository preferences message display mode to a V191 message display mode.
        /// </summary>
        /// <param name="messageDisplayMode">
        /// The repository handler to convert message display mode from.
        /// </param>
        /// <returns>
        /// A v19.1 message display mode.
        /// </returns>
        private static V191MessageDisplayMode DecodeMessageDisplayMode(V191MessageDisplayModeDso messageDisplayMode)
        {
            // All three display modes must be listed; adding a mode to the stored format without a
            // case here makes every read of that value fail.
            switch (messageDisplayMode)
            {
                case V191MessageDisplayModeDso.Expanded: return V191MessageDisplayMode.Expanded;
                case V191MessageDisplayModeDso.Collapsed: return V191MessageDisplayMode.Collapsed;
                case V191MessageDisplayModeDso.ProfilePictures: return V191MessageDisplayMode.ProfilePictures;
            }

            throw new ArgumentException(string.Format("Cannot convert message whitespace mode for unknown type '{0}'.", messageDisplayMode));
        }

        /// <summary>
        /// Converts the provided repository preferences contacts ordering mode to a V191 contacts ordering mode
        /// </summary>
        /// <param name="contactsOrderingModeDso">
        /// The repository handler to convert contacts ordering mode from.
        /// </param>
        /// <returns>
        /// A v19.1 contacts ordering mode.
        /// </returns>
        private static V191ContactsOrderingMode DecodeContactsOrderingModeType(V191ContactsOrderingModeDso contactsOrderingModeDso)
        {
            switch (contactsOrderingModeDso)
            {
                case V191ContactsOrderingModeDso.Alphabetical: return V191ContactsOrderingMode.Alphabetical;
                case V191ContactsOrderingModeDso.Presence: return V191ContactsOrderingMode.Presence;
            }

            throw new ArgumentException(string.Format("Cannot convert contacts ordering mode for unknown type '{0}'.", contactsOrderingModeDso));
        }

        private readonly IRepositoryTranslator repositoryTranslator;

        /// <summary>
        /// Decodes the provided encoded preferences string to a v191 webclient preferences package
        /// </summary>
        /// <param name="encodedPreferencesString">
        /// The encoded preferences string to decode.
        /// </param>
        /// <returns>
        /// A v19.1 web client preferences package
        /// </returns>
        private V191WebClientPreferencesPackage DecodeV191Preferences(string encodedPreferencesString)
        {
            // Null is rejected here because an empty or missing value is expected to have been
            // turned away already by IsReadableAsync.
            AssertionHelper.NotNull(encodedPreferencesString, "encodedPreferencesString");

            try
            {
                var preferencesDso = repositoryTranslator.Decode<V191WebClientPreferencesPackageDso>(encodedPreferencesString);
                return GetPreferencesPackage(preferencesDso);
            }
            catch (SerializationException exception)
            {
                string message;
                // An InvalidCastException inside the serialization failure is taken to mean data
                // saved in an alpha layout, so it gets its own message; the failure reason is
                // InvalidData either way.
                if (exception.InnerException is InvalidCastException)
                {
                    message = "Could not deserialize V191 preferences as they appear to be from an alpha version. See the inner exception for details.";
                }
                else
                {
                    message = "Could not deserialize V191 web preferences. See the inner exception for details.";
                }
                throw new DataReadException<ReadPreferencesFailureReason>(message, exception, ReadPreferencesFailureReason.InvalidData);
            }
            catch (RepositoryTranslationException exception)
            {
                // Both serialization and translation failures are reported as InvalidData, so
                // callers can treat them as bad stored data and not as a store fault.
                var message = "Could not deserialize V191 web preferences as the repository data could not be translated. See the inner exception for details.";
                throw new DataReadException<ReadPreferencesFailureReason>(message, exception, ReadPreferencesFailureReason.InvalidData);
            }
            catch (ArgumentException exception)
            {
                var message = "Could not decode V191 web preferences as they contain a value with no known mapping. See the inner exception for details.";
                throw new DataReadException<ReadPreferencesFailureReason>(message, exception, ReadPreferencesFailureReason.InvalidData);
            }
        }

        /// <summary>
        /// The key used by the V191WebClientPreferencesReader to obtain the v191 web preferences.
        /// </summary>
        private const string PreferenceKey = "mlweb.preferences.v191";

        /// <summary>
        /// The name used by the V191WebClientPreferencesReader when describing read operations.
        /// </summary>
        private const string OperationName = "Read Web Client Preferences v19.1";

        /// <summary>
        /// An operation description providing information about instances of this reader.
        /// </summary>
        private static readonly IReadOperationDescription ReadOperationDescription = new ReadOperationDescription(OperationName);
    }
}

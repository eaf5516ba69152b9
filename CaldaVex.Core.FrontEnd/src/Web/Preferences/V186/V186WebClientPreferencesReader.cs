/*
 * Reads a user's V186 web client preferences from a custom preferences environment under one fixed
 * key and turns the stored string into a V186 package. IsReadableAsync loads the value and reports
 * a rejection, rather than throwing, when the value is null, empty or cannot be loaded. ReadAsync
 * runs that check first, then loads the value again and hands it to DecodeV186Preferences.
 * Decoding asks the repository translator for a DSO, and GetPreferencesPackage maps its enum
 * fields through per-enum switches. The five handled load failures surface as DataReadException
 * with reason Unknown, while undecodable or unmappable data gives reason InvalidData.
 */
using System;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;
using CaldaVex.Core.FrontEnd.Web.Preferences.RepositoryDsos.V186;

namespace CaldaVex.Core.FrontEnd.Web.Preferences.V186
{
    /// <summary>
    /// Reads instances of the <see cref="V186WebClientPreferencesPackage"/> type.
    /// </summary>
    internal sealed class V186WebClientPreferencesReader : IReader<IReadableCustomPreferencesEnvironment, V186WebClientPreferencesPackage>
    {
        #region Construction
        
        /// <summary>
        /// The translator is the only injected dependency. It is used for decoding stored strings,
        /// not for loading them.
        /// </summary>
        public V186WebClientPreferencesReader(IRepositoryTranslator repositoryTranslator)
        {
            AssertionHelper.NotNull(repositoryTranslator, nameof(repositoryTranslator));

            this.repositoryTranslator = repositoryTranslator;
        }

        #endregion



        #region Interface IReader<IReadableCustomPreferencesEnvironment, V186WebClientPreferencesPackage>

        /// <summary>
        /// Determines whether the specified environment is readable to produce an instance of the type <see cref="V186WebClientPreferencesPackage"/>.
        /// </summary>
        /// <param name="environment">The environment to test.</param>
        public async Task<ReadableStatus> IsReadableAsync(IReadableCustomPreferencesEnvironment environment)
        {
            AssertionHelper.NotNull(environment, nameof(environment));

            try
            {
                // The loaded value is only tested for presence and then discarded; ReadAsync loads
                // it again for decoding.
                var preferences = await environment.LoadCustomPreferenceAsync(PreferenceKey);
                if (string.IsNullOrEmpty(preferences))
                {
                    string reason = $"The value for the preferences with the expected key '{PreferenceKey}' is '{(preferences == null ? "<none>" : "<empty>")}'.";
                    return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
                }
            }
            catch (ObjectDisposedException)
            {
                // Each of the five load failures caught here becomes a rejection with its own
                // reason text, so the caller gets a ReadableStatus instead of an exception. Any
                // other exception type from the load still propagates.
                string reason = $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment has been disposed.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
            }
            catch (InvalidOperationException)
            {
                string reason = $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment cannot load preferences in its current state.";
                // A wrong-state environment and one that cannot load preferences at all get
                // distinct reasons, but both leave the status unreadable.
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
            }
            catch (NotSupportedException)
            {
                string reason = $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment does not support loading preferences.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
            }
            catch (PreferencesLoadException failure)
            {
                // This is the only case that puts the environment's failure code into the reason
                // text.
                string reason = $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment encountered an error with code '{failure.FailureReason}'.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
            }
            catch (TimeoutException)
            {
                string reason = $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the operation to load preferences timed out.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
            }

            // Reached only when a non-empty value was loaded; the status is built from the
            // operation description alone, with no rejection.
            return new ReadableStatus(ReadOperationDescription);
        }

        /// <summary>
        /// Reads the <see cref="V186WebClientPreferencesPackage"/> instance from a specified environment.
        /// </summary>
        /// <param name="environment">The environment to read the instance from.</param>
        public async Task<ReadResult<V186WebClientPreferencesPackage>> ReadAsync(IReadableCustomPreferencesEnvironment environment)
        {
            AssertionHelper.NotNull(environment, nameof(environment));

            // The readability check performs a full load, so a successful ReadAsync loads the
            // preference twice. A rejection here becomes an ArgumentException whose message joins
            // every rejected operation with commas.
            var readableStatus = await IsReadableAsync(environment);
            if (!readableStatus.IsReadable)
            {
                throw new ArgumentException($"This reader cannot read the environment due to '{string.Join(", ", readableStatus.RejectedOperations)}'.");
            }

            try
            {
                // This second load is the one that gets decoded. The same five failure types are
                // caught again, because the earlier successful load does not rule them out here.
                var preferences = await environment.LoadCustomPreferenceAsync(PreferenceKey);

                return new ReadResult<V186WebClientPreferencesPackage>(
                    DecodeV186Preferences(preferences),
                    ReadOperationDescription);
            }
            catch (ObjectDisposedException exception)
            {
                // Unlike in IsReadableAsync, load failures here throw DataReadException. The
                // original exception is kept as the inner exception, and each of the five cases
                // uses reason Unknown.
                throw new DataReadException<ReadPreferencesFailureReason>(
                    $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment has been disposed.",
                    exception,
                    ReadPreferencesFailureReason.Unknown);
            }
            catch (InvalidOperationException exception)
            {
                throw new DataReadException<ReadPreferencesFailureReason>(
                    $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment cannot load preferences in its current state. See the inner exception for details.",
                    exception,
                    ReadPreferencesFailureReason.Unknown);
            }
            catch (NotSupportedException exception)
            {
                throw new DataReadException<ReadPreferencesFailureReason>(
                    $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment does not support loading preferences.",
                    exception,
                    ReadPreferencesFailureReason.Unknown);
            }
            catch (PreferencesLoadException failure)
            {
                throw new DataReadException<ReadPreferencesFailureReason>(
                    $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment encountered an error. See the inner exception for details.",
                    failure,
                    failure.FailureReason == PreferencesOperationFailureReason.ConnectionFailure
                        ? ReadPreferencesFailureReason.Unknown
                        : ReadPreferencesFailureReason.Unknown);
            }
            catch (TimeoutException exception)
            {
                throw new DataReadException<ReadPreferencesFailureReason>(
                    $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the operation to load preferences timed out.",
                    exception,
                    ReadPreferencesFailureReason.Unknown);
            }
        }

        #endregion

        #region Implementation of V186WebClientPreferencesReader

        /// <summary>
        /// Converts each stored enum through its own decoder and copies booleans directly; any
        /// unknown stored enum value throws ArgumentException, which the decode step turns into
        /// InvalidData.
        /// </summary>
        private static V186WebClientPreferencesPackage GetPreferencesPackage(V186WebClientPreferencesPackageDso repositoryDso)
        {
            AssertionHelper.NotNull(repositoryDso, nameof(repositoryDso));

            // Decode all elements
            V186MessageLayoutType webPreferencesMessageLayoutType = DecodeMessageLayoutType(repositoryDso.MessageLayoutType);
            V186MarkingAsReadModeType markingAsReadModeType = DecodeMarkingAsReadModeType(repositoryDso.MarkingAsReadModeType);
            V186ConversationsOrderingMode conversationsOrderingMode = DecodeConversationsOrderingModeType(repositoryDso.ConversationsOrderingMode);
            bool titlebarNotificationsEnabled = repositoryDso.TitlebarNotificationsEnabled;
            bool hideOfflineContacts = repositoryDso.HideOfflineContacts;
            bool showDayBreakHeaders = repositoryDso.ShowDayBreakHeaders;
            // The DSO's MessageDisplayMode becomes the constructor argument that the package
            // exposes as MessageWhitespaceMode.
            V186MessageDisplayMode messageDisplayMode = DecodeMessageDisplayMode(repositoryDso.MessageDisplayMode);
            bool showUnreadConversationsAtTopOfDock = repositoryDso.ShowUnreadConversationsAtTopOfDock;
            bool showDockProfilePictures = repositoryDso.ShowDockProfilePictures;
            // Contacts ordering is read from storage here, whereas the V184 upgrade path always
            // fills it with Alphabetical.
            V186ContactsOrderingMode contactsOrderingMode = DecodeContactsOrderingModeType(repositoryDso.ContactsOrderingMode);

            // The decoded values are passed in the V186 constructor's parameter order. Swapping
            // two booleans would still compile and would silently move settings.
            return new V186WebClientPreferencesPackage(webPreferencesMessageLayoutType, markingAsReadModeType, conversationsOrderingMode, titlebarNotificationsEnabled, hideOfflineContacts, showDayBreakHeaders, messageDisplayMode, showUnreadConversationsAtTopOfDock, showDockProfilePictures, contactsOrderingMode);
        }

        /// <summary>
        /// Each decoder maps stored DSO members to package members by name, one case per member,
        /// and throws ArgumentException for any other value; DecodeV186Preferences reports that as
        /// InvalidData.
        /// </summary>
        private static V186MessageLayoutType DecodeMessageLayoutType(V186MessageLayoutTypeDso messageLayoutTypeDso)
        {
            switch (messageLayoutTypeDso)
            {
                case V186MessageLayoutTypeDso.ParagraphLayout:
                    return V186MessageLayoutType.ParagraphLayout;
                case V186MessageLayoutTypeDso.TableLayout:
                    return V186MessageLayoutType.TableLayout;
                default:
                    throw new ArgumentException(string.Format("Cannot convert marking as read mode type for unknown type '{0}'.", messageLayoutTypeDso));
            }
        }

        private static V186MarkingAsReadModeType DecodeMarkingAsReadModeType(V186MarkingAsReadModeTypeDso markingAsReadModeTypeDso)
        {
            switch (markingAsReadModeTypeDso)
            {
                case V186MarkingAsReadModeTypeDso.Automatic:
                    return V186MarkingAsReadModeType.Automatic;
                case V186MarkingAsReadModeTypeDso.Manual:
                    return V186MarkingAsReadModeType.Manual;
                default:
                    throw new ArgumentException(string.Format("Cannot convert marking as read mode type for unknown type '{0}'.", markingAsReadModeTypeDso));
            }
        }

        private static V186ConversationsOrderingMode DecodeConversationsOrderingModeType(V186ConversationsOrderingModeDso conversationsOrderingModeDso)
        {
            switch (conversationsOrderingModeDso)
            {
                case V186ConversationsOrderingModeDso.MostRecentMessage:
                    return V186ConversationsOrderingMode.MostRecentMessage;
                case V186ConversationsOrderingModeDso.Alphabetical:
                    return V186ConversationsOrderingMode.Alphabetical;
                default:
                    throw new ArgumentException(string.Format("Cannot convert conversations ordering mode for unknown type '{0}'.", conversationsOrderingModeDso));
            }
        }

        /// <summary>
        /// All three display modes are accepted, and the order of the cases has no effect on the
        /// result.
        /// </summary>
        private static V186MessageDisplayMode DecodeMessageDisplayMode(V186MessageDisplayModeDso messageDisplayMode)
        {
            switch (messageDisplayMode)
            {
                case V186MessageDisplayModeDso.Expanded:
                    return V186MessageDisplayMode.Expanded;
                case V186MessageDisplayModeDso.Collapsed:
                    return V186MessageDisplayMode.Collapsed;
                case V186MessageDisplayModeDso.ProfilePictures:
                    return V186MessageDisplayMode.ProfilePictures;
                default:
                    throw new ArgumentException(string.Format("Cannot convert message whitespace mode for unknown type '{0}'.", messageDisplayMode));
            }
        }

        /// <summary>
        /// Presence can be stored in the DSO, but upgrading from V184 never yields it.
        /// </summary>
        private static V186ContactsOrderingMode DecodeContactsOrderingModeType(V186ContactsOrderingModeDso contactsOrderingModeDso)
        {
            switch (contactsOrderingModeDso)
            {
                case V186ContactsOrderingModeDso.Alphabetical:
                    return V186ContactsOrderingMode.Alphabetical;
                case V186ContactsOrderingModeDso.Presence:
                    return V186ContactsOrderingMode.Presence;
                default:
                    throw new ArgumentException(string.Format("Cannot convert contacts ordering mode for unknown type '{0}'.", contactsOrderingModeDso));
            }
        }

        /// <summary>
        /// This is an instance method because it needs the injected translator. ReadAsync calls it
        /// with the value from its second load.
        /// </summary>
        private V186WebClientPreferencesPackage DecodeV186Preferences(string encodedPreferencesString)
        {
            // The check sits outside the try, so anything it throws skips the catch clauses below.
            AssertionHelper.NotNull(encodedPreferencesString, nameof(encodedPreferencesString));

            try
            {
                // Translation and mapping share one try, so a failure of either kind leaves as
                // DataReadException with reason InvalidData and keeps the original exception as
                // the inner one.
                return GetPreferencesPackage(repositoryTranslator.Decode<V186WebClientPreferencesPackageDso>(encodedPreferencesString));
            }
            catch (SerializationException exception)
            {
                // The message depends only on whether the inner exception is an
                // InvalidCastException; the failure reason is InvalidData either way.
                string message
                    = exception.InnerException is InvalidCastException
                        ? "Could not deserialize V186 preferences as they appear to be from an alpha version. See the inner exception for details."
                        : "Could not deserialize V186 web preferences. See the inner exception for details.";
                throw new DataReadException<ReadPreferencesFailureReason>(message, exception, ReadPreferencesFailureReason.InvalidData);
            }
            catch (RepositoryTranslationException exception)
            {
                throw new DataReadException<ReadPreferencesFailureReason>(
                    "Could not deserialize V186 web preferences as the repository data could not be translated. See the inner exception for details.",
                    exception,
                    ReadPreferencesFailureReason.InvalidData);
            }
            catch (ArgumentException exception)
            {
                // Catches the ArgumentException the enum decoders throw for unmapped stored
                // values, along with any ArgumentException subtype raised during translation or
                // mapping.
                throw new DataReadException<ReadPreferencesFailureReason>(
                    "Could not decode V186 web preferences as they contain a value with no known mapping. See the inner exception for details.",
                    exception,
                    ReadPreferencesFailureReason.InvalidData);
            }
        }
        #endregion


        #region Data

        /// <summary>
        /// Names the read operation in both rejections and successful results.
        /// </summary>
        private const string OperationName = "Read Web Client Preferences v18.6";
        /// <summary>
        /// Built once and shared by every instance, so all statuses and results from this reader
        /// carry the same description object.
        /// </summary>
        private static readonly IReadOperationDescription ReadOperationDescription = new ReadOperationDescription(OperationName);
        /// <summary>
        /// The only key this reader loads. Both IsReadableAsync and ReadAsync use it, and it
        /// appears in every load-failure message.
        /// </summary>
        private const string PreferenceKey = "mlweb.preferences.v186";

        /// <summary>
        /// Set once in the constructor and used only by DecodeV186Preferences.
        /// </summary>
        private readonly IRepositoryTranslator repositoryTranslator;

        #endregion
    }
}

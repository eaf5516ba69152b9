/*
 * Loads a single stored preference string through the environment, translates it into a DSO and
 * converts that DSO into the typed v19.2 preferences package. IsReadableAsync is a probe that
 * turns known load failures and a null or empty value into rejection statuses instead of
 * exceptions. ReadAsync calls that probe first and then loads the value again.
 * DecodeV192Preferences runs the repository translator, and GetPreferencesPackage together with
 * the per-enum decoders turns each DSO enum into its domain enum. Loading failures, translation
 * failures and unmapped enum values all reach the caller as DataReadException with a
 * ReadPreferencesFailureReason, and an unreadable environment reaches it as ArgumentException.
 */
using System;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;
using CaldaVex.Core.FrontEnd.Web.Preferences.RepositoryDsos.V192;

namespace CaldaVex.Core.FrontEnd.Web.Preferences.V192
{
    /// <summary>
    /// Reads the preferences stored under one fixed key and maps the stored DSO into the typed
    /// v19.2 package. Only missing or unloadable data is caught by IsReadableAsync; undecodable
    /// data surfaces from ReadAsync as a DataReadException.
    /// </summary>
    internal sealed class V192WebClientPreferencesReader :
        IReader<IReadableCustomPreferencesEnvironment, V192WebClientPreferencesPackage>
    {
        /// <summary>
        /// Shared by every status and result this reader builds, so readable, rejected and
        /// successful outcomes all carry the same operation description.
        /// </summary>
        private static readonly IReadOperationDescription ReadOperationDescription = new ReadOperationDescription("Read Web Client Preferences v19.2");
        /// <summary>
        /// Changing this key makes every previously stored v19.2 value unreadable by this reader.
        /// </summary>
        private const string PreferenceKey = "mlweb.preferences.v192";
        private const string OperationName = "Read Web Client Preferences v19.2";
        /// <summary>
        /// Used only by DecodeV192Preferences to turn the stored string into the DSO; the
        /// constructor sets it once and it is never reassigned.
        /// </summary>
        private readonly IRepositoryTranslator repositoryTranslator;

        /// <summary>
        /// The translator is the only dependency; the environment comes in per call, so one reader
        /// instance can serve different environments.
        /// </summary>
        public V192WebClientPreferencesReader(IRepositoryTranslator repositoryTranslator)
        {
            // Checked before assignment, so a constructed reader always has a translator and the
            // later Decode call needs no null check.
            AssertionHelper.NotNull(repositoryTranslator, nameof(repositoryTranslator));
            this.repositoryTranslator = repositoryTranslator;
        }

        /// <summary>
        /// Awaits one load and maps each of five known failure types to a rejection status with its
        /// own reason text. Exceptions of any other type are not caught and propagate to the
        /// caller.
        /// </summary>
        public async Task<ReadableStatus> IsReadableAsync(IReadableCustomPreferencesEnvironment environment)
        {
            // Checked outside the try block, so a failed assertion is not turned into a rejection
            // status.
            AssertionHelper.NotNull(environment, nameof(environment));

            try
            {
                // Loading here only checks readability; the value is discarded and ReadAsync loads
                // it again.
                string result = await environment.LoadCustomPreferenceAsync(PreferenceKey);

                // Both a missing (null) and an empty value are rejected, and the reason names
                // which one it was.
                if(string.IsNullOrEmpty(result))
                {
                    string failureReason = $"The value for the preferences with the expected key '{PreferenceKey}' is '{(result == null ? "<none>" : "<empty>")}'.";
                    return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, failureReason));
                }
            }
            catch(ObjectDisposedException)
            {
                // Each catch below returns a rejection built the same way and differs only in the
                // reason text, which ReadAsync later joins into its exception message.
                string failureReason = $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment has been disposed.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, failureReason));
            }
            catch(InvalidOperationException)
            {
                string failureReason = $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment cannot load preferences in its current state.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, failureReason));
            }
            catch(NotSupportedException)
            {
                string failureReason = $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment does not support loading preferences.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, failureReason));
            }
            catch(PreferencesLoadException ex)
            {
                // The environment's failure code is interpolated by name, so the reason shows
                // which PreferencesOperationFailureReason occurred, for example InvalidData.
                string failureReason = $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment encountered an error with code '{ex.FailureReason}'.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, failureReason));
            }
            catch(TimeoutException)
            {
                string failureReason = $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the operation to load preferences timed out.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, failureReason));
            }

            // Readable only when a non-empty value was loaded without error; decodability is not
            // checked, so ReadAsync can still fail with InvalidData.
            return new ReadableStatus(ReadOperationDescription);
        }

        /// <summary>
        /// There are three outcomes. A package wrapped in a ReadResult is returned on success.
        /// ArgumentException is thrown when the probe rejects the environment. DataReadException is
        /// thrown when the second load or the decoding fails.
        /// </summary>
        public async Task<ReadResult<V192WebClientPreferencesPackage>> ReadAsync(IReadableCustomPreferencesEnvironment environment)
        {
            // Asserted here as well as inside IsReadableAsync, so a null environment fails before
            // any load is attempted.
            AssertionHelper.NotNull(environment, nameof(environment));

            // Do a basic read readability check to fast-fail.
            ReadableStatus readableStatus = await IsReadableAsync(environment);
            // The probe's own rejection statuses are reused here, so ReadAsync never starts the
            // second load when the first one was rejected.
            if(!readableStatus.IsReadable)
            {
                // Each entry in RejectedOperations is joined with ", " into one string;
                // IsReadableAsync returns at most one rejection per call.
                string failureReason = string.Join(", ", readableStatus.RejectedOperations);
                // The joined rejections become the exception message, so a caller that skips
                // IsReadableAsync still gets the specific reason (missing value, disposed
                // environment, timeout and so on) instead of a decode error on a null string.
                throw new ArgumentException($"This reader cannot read the environment due to '{failureReason}'.");
            }

            // The ArgumentException above is thrown before this try block, so it is never
            // rewrapped as DataReadException by the catches below.
            try
            {
                // The value is loaded a second time after IsReadableAsync, so it can still come
                // back null if the stored preference changes in between; DecodeV192Preferences
                // then fails its NotNull assertion rather than returning a package.
                string encodedPreferencesString = await environment.LoadCustomPreferenceAsync(PreferenceKey);
                // Decoding failures leave DecodeV192Preferences already wrapped as
                // DataReadException with InvalidData; the catches below handle the exception types
                // raised by loading.
                var preferencesPackage = DecodeV192Preferences(encodedPreferencesString);

                // The package is returned with the same description used by the readability probe.
                return new ReadResult<V192WebClientPreferencesPackage>(preferencesPackage, ReadOperationDescription);
            }
            catch(ObjectDisposedException ex)
            {
                // A disposed environment, an invalid state, an unsupported load and a timeout are
                // all reported as Unknown, because none of them says anything about the stored
                // data itself.
                throw new DataReadException<ReadPreferencesFailureReason>($"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment has been disposed.",
                                                                          ex,
                                                                          ReadPreferencesFailureReason.Unknown);
            }
            catch(InvalidOperationException ex)
            {
                throw new DataReadException<ReadPreferencesFailureReason>($"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment cannot load preferences in its current state. See the inner exception for details.",
                                                                          ex,
                                                                          ReadPreferencesFailureReason.Unknown);
            }
            catch(NotSupportedException ex)
            {
                throw new DataReadException<ReadPreferencesFailureReason>($"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment does not support loading preferences.",
                                                                          ex,
                                                                          ReadPreferencesFailureReason.Unknown);
            }
            catch(PreferencesLoadException ex)
            {
                throw new DataReadException<ReadPreferencesFailureReason>($"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment encountered an error. See the inner exception for details.",
                                                                          ex,
                                                                          ex.FailureReason == PreferencesOperationFailureReason.InvalidData ? ReadPreferencesFailureReason.InvalidData : ReadPreferencesFailureReason.Unknown);
            }
            catch(TimeoutException ex)
            {
                throw new DataReadException<ReadPreferencesFailureReason>($"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the operation to load preferences timed out.",
                                                                          ex,
                                                                          ReadPreferencesFailureReason.Unknown);
            }
        }

        /// <summary>
        /// Copies each field across one to one, decoding the five enum fields; any enum value
        /// without a matching case throws ArgumentException, which DecodeV192Preferences reports as
        /// InvalidData.
        /// </summary>
        private static V192WebClientPreferencesPackage GetPreferencesPackage(V192WebClientPreferencesPackageDso repositoryDso)
        {
            // Guards against a translator that returns null instead of throwing; the check runs
            // before any DSO member is read.
            AssertionHelper.NotNull(repositoryDso, nameof(repositoryDso));

            // The enum decoders run in field order, so the first unmapped value throws and stops
            // the conversion before any later field is decoded.
            V192MessageLayoutType messageLayoutType = DecodeMessageLayoutType(repositoryDso.MessageLayoutType);
            V192MarkingAsReadModeType markingAsReadModeType = DecodeMarkingAsReadModeType(repositoryDso.MarkingAsReadModeType);
            V192ConversationsOrderingMode conversationsOrderingMode = DecodeConversationsOrderingModeType(repositoryDso.ConversationsOrderingMode);
            // Boolean fields pass through unchanged; only the five enum fields can make this
            // conversion fail.
            bool titlebarNotificationsEnabled = repositoryDso.TitlebarNotificationsEnabled;
            bool hideOfflineContacts = repositoryDso.HideOfflineContacts;
            bool showDayBreakHeaders = repositoryDso.ShowDayBreakHeaders;
            V192MessageDisplayMode messageDisplayMode = DecodeMessageDisplayMode(repositoryDso.MessageDisplayMode);
            bool showUnreadConversationsAtTopOfDock = repositoryDso.ShowUnreadConversationsAtTopOfDock;
            bool showDockProfilePictures = repositoryDso.ShowDockProfilePictures;
            V192ContactsOrderingMode contactsOrderingMode = DecodeContactsOrderingModeType(repositoryDso.ContactsOrderingMode);
            bool playSoundNotificationsWhenFocused = repositoryDso.PlaySoundNotificationsWhenFocused;
            bool playSoundNotificationsWhenSendingMessage = repositoryDso.PlaySoundNotificationsWhenSendingMessage;
            bool hideMessageSeparators = repositoryDso.HideMessageSeparators;
            bool showUserColors = repositoryDso.ShowUserColors;

            // Argument order must match the package constructor exactly, since several adjacent
            // parameters are bools and a swap would still compile.
            return new V192WebClientPreferencesPackage(messageLayoutType,
                                                       markingAsReadModeType,
                                                       conversationsOrderingMode,
                                                       titlebarNotificationsEnabled,
                                                       hideOfflineContacts,
                                                       showDayBreakHeaders,
                                                       messageDisplayMode,
                                                       showUnreadConversationsAtTopOfDock,
                                                       showDockProfilePictures,
                                                       contactsOrderingMode,
                                                       playSoundNotificationsWhenFocused,
                                                       playSoundNotificationsWhenSendingMessage,
                                                       hideMessageSeparators,
                                                       showUserColors);
        }

        /// <summary>
        /// Each decoder maps DSO members to domain members by name; a member added to a DSO enum
        /// without a case here throws at read time.
        /// </summary>
        private static V192MessageLayoutType DecodeMessageLayoutType(V192MessageLayoutTypeDso messageLayoutTypeDso)
        {
            // A C# enum variable can hold any value of its underlying integer type, so a stored
            // number with no named member reaches the default branch, and the message then shows
            // that number.
            switch(messageLayoutTypeDso)
            {
                case V192MessageLayoutTypeDso.ParagraphLayout:
                    return V192MessageLayoutType.ParagraphLayout;

                case V192MessageLayoutTypeDso.TableLayout:
                    return V192MessageLayoutType.TableLayout;

                default:
                    throw new ArgumentException($"Cannot convert message layout type for unknown type '{messageLayoutTypeDso}'.");
            }
        }

        /// <summary>
        /// Follows the same pattern as DecodeMessageLayoutType, with two named members and a
        /// default that throws ArgumentException.
        /// </summary>
        private static V192MarkingAsReadModeType DecodeMarkingAsReadModeType(V192MarkingAsReadModeTypeDso markingAsReadModeTypeDso)
        {
            switch(markingAsReadModeTypeDso)
            {
                case V192MarkingAsReadModeTypeDso.Automatic:
                    return V192MarkingAsReadModeType.Automatic;

                case V192MarkingAsReadModeTypeDso.Manual:
                    return V192MarkingAsReadModeType.Manual;

                default:
                    throw new ArgumentException($"Cannot convert marking as read mode type for unknown type '{markingAsReadModeTypeDso}'.");
            }
        }

        /// <summary>
        /// Has only two cases, MostRecentMessage and Alphabetical; any other member or number
        /// reaches the default branch.
        /// </summary>
        private static V192ConversationsOrderingMode DecodeConversationsOrderingModeType(V192ConversationsOrderingModeDso conversationsOrderingModeDso)
        {
            switch(conversationsOrderingModeDso)
            {
                case V192ConversationsOrderingModeDso.MostRecentMessage:
                    return V192ConversationsOrderingMode.MostRecentMessage;

                case V192ConversationsOrderingModeDso.Alphabetical:
                    return V192ConversationsOrderingMode.Alphabetical;

                default:
                    throw new ArgumentException($"Cannot convert conversations ordering mode for unknown type '{conversationsOrderingModeDso}'.");
            }
        }

        /// <summary>
        /// This is the only decoder with three mapped members; the other four each map two.
        /// </summary>
        private static V192MessageDisplayMode DecodeMessageDisplayMode(V192MessageDisplayModeDso messageDisplayMode)
        {
            switch(messageDisplayMode)
            {
                case V192MessageDisplayModeDso.Expanded:
                    return V192MessageDisplayMode.Expanded;

                case V192MessageDisplayModeDso.Collapsed:
                    return V192MessageDisplayMode.Collapsed;

                case V192MessageDisplayModeDso.ProfilePictures:
                    return V192MessageDisplayMode.ProfilePictures;

                default:
                    // The message says whitespace mode although the value is a display mode; the
                    // package for the following version also exposes it as MessageWhitespaceMode.
                    throw new ArgumentException($"Cannot convert message whitespace mode for unknown type '{messageDisplayMode}'.");
            }
        }

        /// <summary>
        /// Maps Alphabetical and Presence; a contacts ordering value outside these two throws and
        /// becomes InvalidData in DecodeV192Preferences.
        /// </summary>
        private static V192ContactsOrderingMode DecodeContactsOrderingModeType(V192ContactsOrderingModeDso contactsOrderingModeDso)
        {
            switch(contactsOrderingModeDso)
            {
                case V192ContactsOrderingModeDso.Alphabetical:
                    return V192ContactsOrderingMode.Alphabetical;

                case V192ContactsOrderingModeDso.Presence:
                    return V192ContactsOrderingMode.Presence;

                default:
                    throw new ArgumentException($"Cannot convert contacts ordering mode for unknown type '{contactsOrderingModeDso}'.");
            }
        }

        /// <summary>
        /// Only translation failures are wrapped here, both reported as InvalidData.
        /// </summary>
        private V192WebClientPreferencesPackage DecodeV192Preferences(string encodedPreferencesString)
        {
            // This assertion sits outside the try block, so a null string is not converted into a
            // DataReadException here.
            AssertionHelper.NotNull(encodedPreferencesString, nameof(encodedPreferencesString));

            try
            {
                // The target type is fixed to the v19.2 DSO, so stored data of any other shape has
                // to fail inside Decode for the catches below to report it.
                V192WebClientPreferencesPackageDso preferencesDso = repositoryTranslator.Decode<V192WebClientPreferencesPackageDso>(encodedPreferencesString);
                return GetPreferencesPackage(preferencesDso);
            }
            catch(SerializationException ex)
            {
                string failureReason;

                // An InvalidCastException inside the serialization failure is read as stored data
                // from an alpha version with a different shape; the reason text differs, but both
                // branches report InvalidData.
                if(ex.InnerException is InvalidCastException)
                {
                    failureReason = "Could not deserialize V192 preferences as they appear to be from an alpha version. See the inner exception for details.";
                }
                else
                {
                    failureReason = "Could not deserialize V192 web preferences. See the inner exception for details.";
                }

                throw new DataReadException<ReadPreferencesFailureReason>(failureReason,
                                                                          ex,
                                                                          ReadPreferencesFailureReason.InvalidData);
            }
            catch(RepositoryTranslationException ex)
            {
                // A translator-specific failure gets its own message but the same InvalidData
                // reason as a serialization failure.
                throw new DataReadException<ReadPreferencesFailureReason>($"Could not deserialize V192 web preferences as the repository data could not be translated. See the inner exception for details.",
                                                                          ex,
                                                                          ReadPreferencesFailureReason.InvalidData);
            }
            catch(ArgumentException ex)
            {
                // Catches the decoders' ArgumentException for unmapped enum values, and also any
                // ArgumentException subclass, such as ArgumentNullException, thrown from Decode or
                // GetPreferencesPackage. All of them are reported as InvalidData.
                throw new DataReadException<ReadPreferencesFailureReason>($"Could not decode V192 web preferences as they contain a value with no known mapping. See the inner exception for details.",
                                                                          ex,
                                                                          ReadPreferencesFailureReason.InvalidData);
            }
        }
    }
}

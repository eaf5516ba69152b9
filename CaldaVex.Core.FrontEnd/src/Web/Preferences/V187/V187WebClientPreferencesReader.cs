/*
 * Reads web client preferences stored under one custom preference key and turns them into a
 * V187WebClientPreferencesPackage. IsReadableAsync loads the raw string and reports whether it is
 * present, turning five known environment exceptions into a rejection instead of throwing.
 * ReadAsync runs that check first and throws ArgumentException when it fails. It then loads the
 * string again and hands it to DecodeV187Preferences, which uses the injected repository
 * translator to build a DSO and GetPreferencesPackage to map it field by field. Environment
 * failures during the read surface as DataReadException with Unknown, and undecodable stored data
 * as DataReadException with InvalidData.
 */
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;
using CaldaVex.Core.FrontEnd.Web.Preferences.RepositoryDsos.V187;
using System;
using System.Threading.Tasks;

namespace CaldaVex.Core.FrontEnd.Web.Preferences.V187
{
    /// <summary>
    /// Holds no per-call state beyond the translator set in the constructor, and attaches the same
    /// static operation description to every status, rejection and result it produces.
    /// </summary>
    internal sealed class V187WebClientPreferencesReader : IReader<IReadableCustomPreferencesEnvironment, V187WebClientPreferencesPackage>
    {
        /// <summary>
        /// The rejection and exception messages below spell this key out as a literal, except the
        /// one built with string.Format in IsReadableAsync, so changing the key means changing
        /// those strings as well.
        /// </summary>
        private const string PreferenceKey = "mlweb.preferences.v187";
        private const string OperationName = "Read Web Client Preferences v18.7";
        /// <summary>
        /// Takes the translator that DecodeV187Preferences uses to turn the stored string into a
        /// DSO; AssertionHelper checks it for null here rather than at decode time.
        /// </summary>
        public V187WebClientPreferencesReader(IRepositoryTranslator repositoryTranslator)
        {
            AssertionHelper.NotNull(repositoryTranslator, "repositoryTranslator");

            this.repositoryTranslator = repositoryTranslator;
        }

        public async Task<ReadableStatus> IsReadableAsync(IReadableCustomPreferencesEnvironment environment)
        {
            AssertionHelper.NotNull(environment, "environment");

            try
            {
                string preferenceValue = await environment.LoadCustomPreferenceAsync(PreferenceKey);

                if (string.IsNullOrEmpty(preferenceValue))
                {
                    string message = "The value for the preferences with the expected key 'mlweb.preferences.v187' is '" + (preferenceValue == null ? "<none>" : "<empty>") + "'.";
                    return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, message));
                }
            }
            catch (ObjectDisposedException)
            {
                string message = "The value for the preferences with the expected key 'mlweb.preferences.v187' could not be loaded as the environment has been disposed.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, message));
            }
            catch (InvalidOperationException)
            {
                string message = "The value for the preferences with the expected key 'mlweb.preferences.v187' could not be loaded as the environment cannot load preferences in its current state.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, message));
            }
            catch (NotSupportedException)
            {
                string message = "The value for the preferences with the expected key 'mlweb.preferences.v187' could not be loaded as the environment does not support loading preferences.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, message));
            }
            catch (PreferencesLoadException e)
            {
                // A rejection is built only from a description and a message, so the environment's
                // FailureReason code is copied into the text here rather than kept as an inner
                // exception.
                string message = string.Format("The value for the preferences with the expected key '{0}' could not be loaded as the environment encountered an error with code '{1}'.", PreferenceKey, e.FailureReason);
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, message));
            }
            catch (TimeoutException)
            {
                string message = "The value for the preferences with the expected key 'mlweb.preferences.v187' could not be loaded as the operation to load preferences timed out.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, message));
            }

            // Reached only when the value loaded and is non-empty; this status carries the
            // description and no rejection.
            return new ReadableStatus(ReadOperationDescription);
        }

        /// <summary>
        /// Gate, then read: IsReadableAsync must pass first, and a failed check becomes
        /// ArgumentException listing the rejected operations. The value is then loaded a second
        /// time, so the same five environment exceptions are caught again. This time each is
        /// wrapped in DataReadException with Unknown, keeping the original as the inner exception.
        /// </summary>
        public async Task<ReadResult<V187WebClientPreferencesPackage>> ReadAsync(IReadableCustomPreferencesEnvironment environment)
        {
            AssertionHelper.NotNull(environment, "environment");

            ReadableStatus status = await IsReadableAsync(environment);

            if (!status.IsReadable)
                throw new ArgumentException("This reader cannot read the environment due to '" + string.Join(", ", status.RejectedOperations) + "'.");

            try
            {
                // The value read by IsReadableAsync is not passed along; this is a fresh load, and
                // DecodeV187Preferences asserts it is not null before decoding.
                string encodedPreferencesString = await environment.LoadCustomPreferenceAsync(PreferenceKey);
                // The result pairs the decoded package with the same static operation description
                // used for the readability status.
                return new ReadResult<V187WebClientPreferencesPackage>(DecodeV187Preferences(encodedPreferencesString), ReadOperationDescription);
            }
            catch (ObjectDisposedException e)
            {
                string message = "The value for the preferences with the expected key 'mlweb.preferences.v187' could not be loaded as the environment has been disposed.";
                // All five environment failures map to Unknown; the exception type is kept only as
                // the inner exception and in the message text.
                throw new DataReadException<ReadPreferencesFailureReason>(message, e, ReadPreferencesFailureReason.Unknown);
            }
            catch (InvalidOperationException e)
            {
                string message = "The value for the preferences with the expected key 'mlweb.preferences.v187' could not be loaded as the environment cannot load preferences in its current state. See the inner exception for details.";
                throw new DataReadException<ReadPreferencesFailureReason>(message, e, ReadPreferencesFailureReason.Unknown);
            }
            catch (NotSupportedException e)
            {
                string message = "The value for the preferences with the expected key 'mlweb.preferences.v187' could not be loaded as the environment does not support loading preferences.";
                throw new DataReadException<ReadPreferencesFailureReason>(message, e, ReadPreferencesFailureReason.Unknown);
            }
            catch (PreferencesLoadException e)
            {
                string message = "The value for the preferences with the expected key 'mlweb.preferences.v187' could not be loaded as the environment encountered an error. See the inner exception for details.";
                // Every environment failure code becomes Unknown.
                ReadPreferencesFailureReason readFailureReason = ReadPreferencesFailureReason.Unknown;
                throw new DataReadException<ReadPreferencesFailureReason>(message, e, readFailureReason);
            }
            catch (TimeoutException e)
            {
                string message = "The value for the preferences with the expected key 'mlweb.preferences.v187' could not be loaded as the operation to load preferences timed out.";
                throw new DataReadException<ReadPreferencesFailureReason>(message, e, ReadPreferencesFailureReason.Unknown);
            }
        }

        /// <summary>
        /// Static and shared by all instances, so the checking and reading steps report the same
        /// operation identity in every status, rejection and ReadResult.
        /// </summary>
        private static readonly IReadOperationDescription ReadOperationDescription = new ReadOperationDescription("Read Web Client Preferences v18.7");
        /// <summary>
        /// Assigned once in the constructor and used only by DecodeV187Preferences.
        /// </summary>
        private readonly IRepositoryTranslator repositoryTranslator;

        /// <summary>
        /// Maps the translated DSO onto the domain package. The five enum settings go through the
        /// Decode helpers below, and the six booleans are copied as they are. An enum value with no
        /// matching case throws ArgumentException, which DecodeV187Preferences turns into
        /// InvalidData.
        /// </summary>
        private static V187WebClientPreferencesPackage GetPreferencesPackage(V187WebClientPreferencesPackageDso repositoryDso)
        {
            AssertionHelper.NotNull(repositoryDso, "repositoryDso");

            V187MessageLayoutType messageLayoutType = DecodeMessageLayoutType(repositoryDso.MessageLayoutType);
            V187MarkingAsReadModeType markingAsReadModeType = DecodeMarkingAsReadModeType(repositoryDso.MarkingAsReadModeType);
            V187ConversationsOrderingMode conversationsOrderingMode = DecodeConversationsOrderingModeType(repositoryDso.ConversationsOrderingMode);
            bool titlebarNotificationsEnabled = repositoryDso.TitlebarNotificationsEnabled;
            bool hideOfflineContacts = repositoryDso.HideOfflineContacts;
            bool showDayBreakHeaders = repositoryDso.ShowDayBreakHeaders;
            V187MessageDisplayMode messageDisplayMode = DecodeMessageDisplayMode(repositoryDso.MessageDisplayMode);
            bool showUnreadConversationsAtTopOfDock = repositoryDso.ShowUnreadConversationsAtTopOfDock;
            bool showDockProfilePictures = repositoryDso.ShowDockProfilePictures;
            V187ContactsOrderingMode contactsOrderingMode = DecodeContactsOrderingModeType(repositoryDso.ContactsOrderingMode);
            bool playSoundNotificationsWhenFocused = repositoryDso.PlaySoundNotificationsWhenFocused;

            // Arguments are positional and six of the eleven are bool, so swapping two of them
            // would still compile and silently exchange settings; keep this order in step with the
            // package constructor.
            return new V187WebClientPreferencesPackage(messageLayoutType,
                                                       markingAsReadModeType,
                                                       conversationsOrderingMode,
                                                       titlebarNotificationsEnabled,
                                                       hideOfflineContacts,
                                                       showDayBreakHeaders,
                                                       messageDisplayMode,
                                                       showUnreadConversationsAtTopOfDock,
                                                       showDockProfilePictures,
                                                       contactsOrderingMode,
                                                       playSoundNotificationsWhenFocused);
        }

        /// <summary>
        /// Each Decode helper maps DSO enum members to domain members by name, one case per member.
        /// A value outside the named cases, such as an integer cast into the DSO enum, reaches
        /// default and throws ArgumentException. A new DSO member therefore needs a matching case
        /// here, or stored data using it is rejected as invalid.
        /// </summary>
        private static V187MessageLayoutType DecodeMessageLayoutType(V187MessageLayoutTypeDso messageLayoutTypeDso)
        {
            switch (messageLayoutTypeDso)
            {
                case V187MessageLayoutTypeDso.ParagraphLayout:
                    return V187MessageLayoutType.ParagraphLayout;

                case V187MessageLayoutTypeDso.TableLayout:
                    return V187MessageLayoutType.TableLayout;

                default:
                    throw new ArgumentException(string.Format("Cannot convert marking as read mode type for unknown type '{0}'.", messageLayoutTypeDso));
            }
        }

        private static V187MarkingAsReadModeType DecodeMarkingAsReadModeType(V187MarkingAsReadModeTypeDso markingAsReadModeTypeDso)
        {
            switch (markingAsReadModeTypeDso)
            {
                case V187MarkingAsReadModeTypeDso.Automatic:
                    return V187MarkingAsReadModeType.Automatic;

                case V187MarkingAsReadModeTypeDso.Manual:
                    return V187MarkingAsReadModeType.Manual;

                default:
                    throw new ArgumentException(string.Format("Cannot convert marking as read mode type for unknown type '{0}'.", markingAsReadModeTypeDso));
            }
        }

        private static V187ConversationsOrderingMode DecodeConversationsOrderingModeType(V187ConversationsOrderingModeDso conversationsOrderingModeDso)
        {
            switch (conversationsOrderingModeDso)
            {
                case V187ConversationsOrderingModeDso.MostRecentMessage:
                    return V187ConversationsOrderingMode.MostRecentMessage;

                case V187ConversationsOrderingModeDso.Alphabetical:
                    return V187ConversationsOrderingMode.Alphabetical;

                default:
                    throw new ArgumentException(string.Format("Cannot convert conversations ordering mode for unknown type '{0}'.", conversationsOrderingModeDso));
            }
        }

        /// <summary>
        /// The only helper with three members; each case returns directly, so case order has no
        /// effect.
        /// </summary>
        private static V187MessageDisplayMode DecodeMessageDisplayMode(V187MessageDisplayModeDso messageDisplayMode)
        {
            switch (messageDisplayMode)
            {
                case V187MessageDisplayModeDso.Expanded:
                    return V187MessageDisplayMode.Expanded;

                case V187MessageDisplayModeDso.Collapsed:
                    return V187MessageDisplayMode.Collapsed;

                case V187MessageDisplayModeDso.ProfilePictures:
                    return V187MessageDisplayMode.ProfilePictures;

                default:
                    throw new ArgumentException(string.Format("Cannot convert message whitespace mode for unknown type '{0}'.", messageDisplayMode));
            }
        }

        private static V187ContactsOrderingMode DecodeContactsOrderingModeType(V187ContactsOrderingModeDso contactsOrderingModeDso)
        {
            switch (contactsOrderingModeDso)
            {
                case V187ContactsOrderingModeDso.Alphabetical:
                    return V187ContactsOrderingMode.Alphabetical;

                case V187ContactsOrderingModeDso.Presence:
                    return V187ContactsOrderingMode.Presence;

                default:
                    throw new ArgumentException(string.Format("Cannot convert contacts ordering mode for unknown type '{0}'.", contactsOrderingModeDso));
            }
        }

        /// <summary>
        /// Decodes the stored string into the DSO and builds the package. Both known translation
        /// failures and the ArgumentException thrown for an unknown enum value become
        /// DataReadException with InvalidData.
        /// </summary>
        private V187WebClientPreferencesPackage DecodeV187Preferences(string encodedPreferencesString)
        {
            // This assertion sits outside the try, so whatever it throws is not converted into a
            // DataReadException by the catch clauses below.
            AssertionHelper.NotNull(encodedPreferencesString, "encodedPreferencesString");

            try
            {
                // Decode may throw SerializationException or RepositoryTranslationException, both
                // handled below. GetPreferencesPackage runs inside the same try, so its
                // unknown-enum ArgumentException is caught too.
                V187WebClientPreferencesPackageDso repositoryDso = repositoryTranslator.Decode<V187WebClientPreferencesPackageDso>(encodedPreferencesString);
                return GetPreferencesPackage(repositoryDso);
            }
            catch (SerializationException e)
            {
                string message;
                // An InvalidCastException as the inner exception selects the alpha-version
                // message; any other inner exception, or none, gets the generic one, and both
                // report InvalidData.
                if (e.InnerException is InvalidCastException)
                {
                    message = "Could not deserialize V187 preferences as they appear to be from an alpha version. See the inner exception for details.";
                }
                else
                {
                    message = "Could not deserialize V187 web preferences. See the inner exception for details.";
                }

                throw new DataReadException<ReadPreferencesFailureReason>(message, e, ReadPreferencesFailureReason.InvalidData);
            }
            catch (RepositoryTranslationException e)
            {
                string message = "Could not deserialize V187 web preferences as the repository data could not be translated. See the inner exception for details.";
                throw new DataReadException<ReadPreferencesFailureReason>(message, e, ReadPreferencesFailureReason.InvalidData);
            }
            catch (ArgumentException e)
            {
                // This clause also catches any exception type derived from ArgumentException that
                // is thrown inside the try, not only those from the Decode helpers.
                string message = "Could not decode V187 web preferences as they contain a value with no known mapping. See the inner exception for details.";
                throw new DataReadException<ReadPreferencesFailureReason>(message, e, ReadPreferencesFailureReason.InvalidData);
            }
        }
    }
}

/*
 * Turns group chat room state into lists of IGroupMetadata items in two ways. One GetGroupMetadata
 * overload reads a whole chat room session and returns ten items as a full snapshot, one for each
 * aspect it reads. The other walks a dictionary of changed properties keyed by name. It returns
 * one item for each recognized key whose value has the expected type, and logs and skips the rest.
 * Both overloads use CoerceEmptyPropertyValueToNull, so an empty topic or description is reported
 * as null in either path.
 */
namespace CaldaVex.Core.Ucma.GroupMessaging
{
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.Collaboration.Model.Groups;
    using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    internal sealed class GroupMetadataBuilder : IGroupMetadataBuilder
    {
        /// <summary>
        /// Property keys are matched against the upper-cased dictionary key, so each of these
        /// constants must stay all upper case or its case in the switch can never be reached.
        /// </summary>
        private const string NamePropertyKey = "NAME";

        private const string TopicPropertyKey = "TOPIC";

        private const string AddInPropertyKey = "ADDIN";

        private const string IsAuditoriumPropertyKey = "ISAUDITORIUM";

        private const string DescriptionPropertyKey = "DESCRIPTION";

        private const string NumberOfParticipantsPropertyKey = "NUMBEROFPARTICIPANTS";

        private const string IsFilePostAllowedPropertyKey = "ISFILEPOSTALLOWED";

        private const string IsLoggedPropertyKey = "ISLOGGED";

        /// <summary>
        /// Builds the full snapshot: ten items in this order, including the domain taken from the
        /// host of the room URI and the caller's environment name. Only topic and description pass
        /// through the empty-to-null coercion; the group name and add-in URI are passed as read.
        /// The participant count is not part of this snapshot, while CanSendMessage, Domain and
        /// Environment items are produced only here.
        /// </summary>
        public IEnumerable<IGroupMetadata> GetGroupMetadata(IWrappedChatRoomSession chatRoomSession, string environmentName)
        {
            // Only the session is checked; environmentName is passed through as given, even if
            // null.
            AssertionHelper.NotNull(chatRoomSession, "chatRoomSession");

            return EnumerableUtilities.CreateEnumerable<IGroupMetadata>(
                new NameMetadata(chatRoomSession.GroupName),
                new TopicMetadata(CoerceEmptyPropertyValueToNull(chatRoomSession.Topic)),
                new DescriptionMetadata(CoerceEmptyPropertyValueToNull(chatRoomSession.Description)),
                new AddInMetadata(chatRoomSession.AddinUri),
                new FileUploadMetadata(chatRoomSession.IsFilePostAllowed),
                new GroupModeMetadata(chatRoomSession.IsAuditorium),
                new CanSendMessageMetadata(chatRoomSession.CanChat),
                new DomainMetadata(chatRoomSession.ChatRoomUri.Host),
                new ChatHistoryMetadata(chatRoomSession.IsLogged),
                new EnvironmentMetadata(environmentName));
        }

        /// <summary>
        /// Builds a partial update from changed properties, so the result holds items only for keys
        /// that were present and valid; an empty dictionary yields an empty collection. Items
        /// appear in the dictionary's enumeration order, and if two keys differ only in case, both
        /// match and each adds its own item.
        /// </summary>
        public IEnumerable<IGroupMetadata> GetGroupMetadata(string groupId, IDictionary<string, object> properties)
        {
            AssertionHelper.NotNull(groupId, "groupId");
            AssertionHelper.NotNull(properties, "properties");

            Collection<IGroupMetadata> groupMetadata = new Collection<IGroupMetadata>();
            foreach (KeyValuePair<string, object> property in properties)
            {
                // Keys are compared case-insensitively by upper-casing them with the invariant
                // culture; for example a key of "isLogged" becomes "ISLOGGED" and reaches the chat
                // history case.
                switch (property.Key.ToUpperInvariant())
                {
                    case NamePropertyKey:
                        {
                            // A null name is not treated as a valid change, so it is skipped
                            // rather than turned into an empty name.
                            if (property.Value == null)
                            {
                                Logger.Warn("Received unexpected empty name property for group with ID '{0}'.", groupId);
                                break;
                            }

                            string name = property.Value as string;
                            if (name == null)
                            {
                                Logger.Warn("Received unexpected name property type '{0}' for group with ID '{1}'.", property.Value, groupId);
                                break;
                            }

                            Logger.Verbose("Extracting name change for group with ID '{0}' to '{1}'.", groupId, name);
                            // Unlike topic and description, the name is not coerced, so an empty
                            // string is passed on unchanged as the new name.
                            groupMetadata.Add(new NameMetadata(name));
                            break;
                        }

                    case TopicPropertyKey:
                        {
                            // For topic, description and add-in a null value means the value was
                            // cleared, so an item carrying null is still added instead of the key
                            // being skipped.
                            if (property.Value == null)
                            {
                                Logger.Verbose("Extracting topic change for group with ID '{0}' to '<none>'.", groupId);
                                groupMetadata.Add(new TopicMetadata(null));
                                break;
                            }

                            // A value of any other type, such as a number, fails the as-cast and
                            // is skipped with a warning.
                            string topic = property.Value as string;
                            if (topic == null)
                            {
                                Logger.Warn("Received unexpected topic property type '{0}' for group with ID '{1}'.", property.Value, groupId);
                                break;
                            }

                            string coercedTopic = CoerceEmptyPropertyValueToNull(topic);
                            Logger.Verbose("Extracting topic change for group with ID '{0}' to '{1}'.", groupId, coercedTopic ?? "<none>");
                            groupMetadata.Add(new TopicMetadata(coercedTopic));
                            break;
                        }

                    case AddInPropertyKey:
                        {
                            if (property.Value == null)
                            {
                                Logger.Verbose("Extracting add-in change for group with ID '{0}' to '<none>'.", groupId);
                                groupMetadata.Add(new AddInMetadata(null));
                                break;
                            }

                            // Only the add-in wrapper type is accepted; a plain URI string here
                            // fails the cast and is skipped. The item carries the wrapper's
                            // UriString.
                            WrappedGroupChatAddIn addIn = property.Value as WrappedGroupChatAddIn;
                            if (addIn == null)
                            {
                                Logger.Warn("Received unexpected add-in property type '{0}' for group with ID '{1}'.", property.Value, groupId);
                                break;
                            }

                            Logger.Verbose("Extracting add-in change for group with ID '{0}' to '{1}'.", groupId, addIn.UriString);
                            groupMetadata.Add(new AddInMetadata(addIn.UriString));
                            break;
                        }

                    case IsAuditoriumPropertyKey:
                        {
                            if (property.Value == null)
                            {
                                Logger.Warn("Received unexpected empty auditorium property for group with ID '{0}'.", groupId);
                                break;
                            }

                            // The is-check on a boxed value requires an actual bool, so a string
                            // such as "true" is rejected with a warning rather than parsed.
                            if (!(property.Value is bool))
                            {
                                Logger.Warn("Received unexpected auditorium property type '{0}' for group with ID '{1}'.", property.Value, groupId);
                                break;
                            }

                            bool isAuditorium = (bool)property.Value;
                            Logger.Verbose("Extracting auditorium mode change for group with ID '{0}' to '{1}'.", groupId, isAuditorium);
                            groupMetadata.Add(new GroupModeMetadata(isAuditorium));
                            break;
                        }

                    case DescriptionPropertyKey:
                        {
                            if (property.Value == null)
                            {
                                Logger.Verbose("Extracting description change for group with ID '{0}' to '<none>'.", groupId);
                                groupMetadata.Add(new DescriptionMetadata(null));
                                break;
                            }

                            string description = property.Value as string;
                            if (description == null)
                            {
                                Logger.Warn("Received unexpected description property type '{0}' for group with ID '{1}'.", property.Value, groupId);
                                break;
                            }

                            string coercedDescription = CoerceEmptyPropertyValueToNull(description);
                            Logger.Verbose("Extracting description change for group with ID '{0}' to '{1}'.", groupId, coercedDescription ?? "<none>");
                            groupMetadata.Add(new DescriptionMetadata(coercedDescription));
                            break;
                        }

                    case NumberOfParticipantsPropertyKey:
                        {
                            if (property.Value == null)
                            {
                                Logger.Warn("Received unexpected empty number of users property for group with ID '{0}'.", groupId);
                                break;
                            }

                            // The boxed value must be exactly an int: a boxed long of 5 fails this
                            // check and is skipped, because a boxed value only matches its own
                            // value type here.
                            if (!(property.Value is int))
                            {
                                Logger.Warn("Received unexpected number of users property type '{0}' for group with ID '{1}'.", property.Value, groupId);
                                break;
                            }

                            // No range check is applied, so a count of zero or a negative count is
                            // passed on as received.
                            int numberOfUsers = (int)property.Value;
                            Logger.Verbose("Extracting number of users change for group with ID '{0}' to '{1}'.", groupId, numberOfUsers);
                            groupMetadata.Add(new NumberOfUsersMetadata(numberOfUsers));
                            break;
                        }

                    case IsFilePostAllowedPropertyKey:
                        {
                            if (property.Value == null)
                            {
                                Logger.Warn("Received unexpected empty file post allowed property for group with ID '{0}'.", groupId);
                                break;
                            }

                            if (!(property.Value is bool))
                            {
                                Logger.Warn("Received unexpected file post allowed property type '{0}' for group with ID '{1}'.", property.Value, groupId);
                                break;
                            }

                            bool isFilePostAllowed = (bool)property.Value;
                            Logger.Verbose("Extracting file post allowed mode change for group with ID '{0}' to '{1}'.", groupId, isFilePostAllowed);
                            groupMetadata.Add(new FileUploadMetadata(isFilePostAllowed));
                            break;
                        }

                    // Maps the logged flag onto chat history metadata, with the same null and type
                    // rules as the other flags.
                    case IsLoggedPropertyKey:
                        {
                            if (property.Value == null)
                            {
                                Logger.Warn("Received unexpected empty logged mode property for group with ID '{0}'.", groupId);
                                break;
                            }

                            if (!(property.Value is bool))
                            {
                                Logger.Warn("Received unexpected logged mode property type '{0}' for group with ID '{1}'.", property.Value, groupId);
                                break;
                            }

                            bool isLogged = (bool)property.Value;
                            Logger.Verbose("Extracting logged mode change for group with ID '{0}' to '{1}'.", groupId, isLogged);
                            groupMetadata.Add(new ChatHistoryMetadata(isLogged));
                            break;
                        }

                    default:
                        Logger.Warn("Received unexpected property change for group with ID '{0}' with key '{1}' and value '{2}'.", groupId, property.Key, property.Value ?? "<none>");
                        break;
                }
            }

            // The collection is fully built before it is returned, so the caller iterates over a
            // finished list rather than a lazy sequence.
            return groupMetadata;
        }

        private static string CoerceEmptyPropertyValueToNull(string propertyValue)
        {
            // Returns null for both null and empty strings and the input otherwise; a
            // whitespace-only value such as " " is kept as given, because only IsNullOrEmpty is
            // checked.
            return (!string.IsNullOrEmpty(propertyValue) ? propertyValue : null);
        }
    }
}

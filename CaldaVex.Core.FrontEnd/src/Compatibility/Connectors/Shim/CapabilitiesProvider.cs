/*
 * Builds a string-keyed capability map out of an ICapabilities object, turning flags and
 * per-chat-type support into the strings "true", "false", "group" or "private" and adding a set of
 * fixed settings. The constructor computes every value that does not depend on the caller once and
 * keeps it in staticCapabilities. GetCapabilities then copies that map and writes the per-call
 * values (instant messaging switch, id prefixes, length limits) on top, so the stored map is not
 * changed after construction. Two private helpers turn a flag set and the lists of message part
 * types into the same four-way scope string. Presence states are converted once, at construction.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors.Shim
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Collaboration.Model;
    using CaldaVex.Core.Collaboration.Model.Messages;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.FrontEnd.Compatibility.Connectors;
    using CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts;

    /// <summary />
    public sealed class CapabilitiesProvider : ICapabilitiesProvider
    {
        /// <summary>
        /// Filled only in the constructor and only read afterwards; GetCapabilities hands out
        /// copies, so callers that change their dictionary do not affect later calls.
        /// </summary>
        private readonly IDictionary<string, string> staticCapabilities;

        /// <summary />
        public CapabilitiesProvider(ICapabilities capabilities)
        {
            // Checked before any member of capabilities is read below.
            AssertionHelper.NotNull(capabilities, "capabilities");
            // Uses the default string comparer, so keys are ordinal and case-sensitive:
            // "Message.MaxLength" would be a different entry from "message.maxlength".
            this.staticCapabilities = new Dictionary<string, string>();
            this.staticCapabilities["addin.enabled"] = "true";
            this.staticCapabilities["alias.maxlength"] = capabilities.AliasMaxLength.ToString(CultureInfo.InvariantCulture);
            // Scope comes from which chat types list HyperlinkMessagePart: both group and private
            // give "true", only group gives "group", only private gives "private", neither gives
            // "false".
            this.staticCapabilities["message.formattedlinks"] = GetMessagePartTypeSupport(typeof(HyperlinkMessagePart), capabilities.SupportedMessagePartTypes);
            this.staticCapabilities["message.userlinks"] = GetMessagePartTypeSupport(typeof(UserLinkMessagePart), capabilities.SupportedMessagePartTypes);
            this.staticCapabilities["invitations.enabled"] = capabilities.InvitationsSupported ? "true" : "false";
            this.staticCapabilities["message.story.rich"] = capabilities.SendingFormattedStoriesSupported ? "true" : "false";
            // Scope comes from the Group and Private flags of the support value, using the same
            // four strings as the message part entries.
            this.staticCapabilities["message.story"] = GetChatCapabilitySupport(capabilities.SendingStoriesSupported);
            this.staticCapabilities["message.alert"] = GetChatCapabilitySupport(capabilities.AlertMessagesSupported);
            this.staticCapabilities["message.grouplinks"] = GetMessagePartTypeSupport(typeof(GroupLinkMessagePart), capabilities.SupportedMessagePartTypes);
            this.staticCapabilities["message.filepost"] = GetMessagePartTypeSupport(typeof(DownloadLinkMessagePart), capabilities.SupportedMessagePartTypes);
            this.staticCapabilities["message.multiline"] = GetChatCapabilitySupport(capabilities.SendingMultilineMessagesSupported);
            this.staticCapabilities["message.sendoffline"] = capabilities.SendingMessagesToOfflineUsersSupported ? "true" : "false";
            // GetCapabilities replaces this entry and "message.story.maxlength" in each copy it
            // returns with the caller's strings.
            this.staticCapabilities["message.maxlength"] = "500";
            this.staticCapabilities["message.story.maxlength"] = "5000";
            this.staticCapabilities["message.composingstate"] = "private";
            this.staticCapabilities["message.story.subject.maxlength"] = "60";
            this.staticCapabilities["message.disabledimhandler"] = "iframe";
            this.staticCapabilities["control.closeablechats"] = "true";
            this.staticCapabilities["contact.allowtemporary"] = "true";
            this.staticCapabilities["control.searchdirectory"] = "true";
            this.staticCapabilities["convention.groupname"] = "ChatRoom";
            this.staticCapabilities["convention.groupshavehash"] = "false";
            this.staticCapabilities["search.users.results.display"] = "true";
            this.staticCapabilities["search.users.results.email"] = "true";
            this.staticCapabilities["search.chathistory"] = "group";
            // Each flag test gives a plain "true" or "false", unlike the scoped entries above.
            this.staticCapabilities["search.chathistory.case"] = capabilities.HistorySearchCriteria.HasFlag(SupportedHistorySearchCriteria.Case) ? "true" : "false";
            this.staticCapabilities["search.chathistory.exact"] = capabilities.HistorySearchCriteria.HasFlag(SupportedHistorySearchCriteria.Exact) ? "true" : "false";
            this.staticCapabilities["search.chathistory.maxmessages"] = capabilities.MaxMessagesFromHistorySearch.ToString(CultureInfo.InvariantCulture);
            this.staticCapabilities["history.enabled"] = "group";
            this.staticCapabilities["history.maxmessages"] = "50";
            this.staticCapabilities["filter.chats.any"] = capabilities.FilterCriteria.HasFlag(SupportedFilterCriteria.ChatsAny) ? "true" : "false";
            this.staticCapabilities["filter.chats.group"] = capabilities.FilterCriteria.HasFlag(SupportedFilterCriteria.ChatsGroup) ? "true" : "false";
            this.staticCapabilities["filter.chats.private"] = capabilities.FilterCriteria.HasFlag(SupportedFilterCriteria.ChatsPrivate) ? "true" : "false";
            this.staticCapabilities["filter.chats.specific"] = capabilities.FilterCriteria.HasFlag(SupportedFilterCriteria.ChatsSpecific) ? "true" : "false";
            this.staticCapabilities["filter.enabled"] = capabilities.FilterCriteria.HasFlag(SupportedFilterCriteria.Enabled) ? "true" : "false";
            this.staticCapabilities["filter.expert"] = capabilities.FilterCriteria.HasFlag(SupportedFilterCriteria.Expert) ? "true" : "false";
            this.staticCapabilities["filter.markasread"] = capabilities.FilterCriteria.HasFlag(SupportedFilterCriteria.MarkAsRead) ? "true" : "false";
            this.staticCapabilities["filter.senders.any"] = capabilities.FilterCriteria.HasFlag(SupportedFilterCriteria.SendersAny) ? "true" : "false";
            this.staticCapabilities["filter.senders.me"] = capabilities.FilterCriteria.HasFlag(SupportedFilterCriteria.SendersMe) ? "true" : "false";
            this.staticCapabilities["filter.senders.notme"] = capabilities.FilterCriteria.HasFlag(SupportedFilterCriteria.SendersNotMe) ? "true" : "false";
            // Fixed at "false" whatever FilterCriteria holds, unlike the neighbouring sender
            // entries.
            this.staticCapabilities["filter.senders.notspecific"] = "false";
            this.staticCapabilities["filter.senders.specific"] = capabilities.FilterCriteria.HasFlag(SupportedFilterCriteria.SendersSpecific) ? "true" : "false";
            this.staticCapabilities["filters.senders.specificmatcheswhole"] = capabilities.FilterCriteria.HasFlag(SupportedFilterCriteria.SendersSpecificMatchesWhole) ? "true" : "false";
            this.staticCapabilities["filter.text.all"] = capabilities.FilterCriteria.HasFlag(SupportedFilterCriteria.TextAll) ? "true" : "false";
            this.staticCapabilities["filter.text.case"] = capabilities.FilterCriteria.HasFlag(SupportedFilterCriteria.TextCase) ? "true" : "false";
            this.staticCapabilities["filter.text.regex"] = capabilities.FilterCriteria.HasFlag(SupportedFilterCriteria.TextRegex) ? "true" : "false";
            this.staticCapabilities["filter.text.whole"] = capabilities.FilterCriteria.HasFlag(SupportedFilterCriteria.TextWhole) ? "true" : "false";
            this.staticCapabilities["filter.text.optional"] = capabilities.FilterCriteria.HasFlag(SupportedFilterCriteria.TextOptional) ? "true" : "false";
            // Matches a '#' that begins the text or follows a whitespace character, followed by
            // one or more lowercase letters, digits, '_' or '-'; in "see #build_1 now" the match
            // is " #build_1", including the leading space.
            this.staticCapabilities["threading.regex"] = @"(\s|^)#[a-z0-9_-]+";
            this.staticCapabilities["notes.enabled"] = capabilities.UserNotesSupported ? "true" : "false";
            this.staticCapabilities["message.autostory"] = "false";
            // ToList runs the conversion once here, so enumerating PresenceStates later does not
            // convert again.
            this.PresenceStates = capabilities.PresenceStates.Select(NextGenToLegacyTypeConverter.GetPresence).ToList();
        }

        /// <summary>
        /// Gets the supported presence states paired with their descriptions.
        /// </summary>
        public IEnumerable<PresenceStateDescriptionPair> PresenceStates { get; }

        /// <summary>
        /// Gets the capabilities.
        /// </summary>
        /// <param name="supportedModalities">The supported modalities.</param>
        /// <param name="userPrefix">The user prefix.</param>
        /// <param name="groupPrefix">The group prefix.</param>
        /// <param name="messageMaxLength">Maximum length of the message.</param>
        /// <param name="storyMaxLength">Maximum length of the story.</param>
        /// <returns>
        /// A dictionary of captabilities keyed by strings.
        /// </returns>
        public Dictionary<string, string> GetCapabilities(SupportedModalities supportedModalities, string userPrefix, string groupPrefix, string messageMaxLength, string storyMaxLength)
        {
            // Only userPrefix is checked; groupPrefix and the two length strings are stored as
            // given, null included.
            AssertionHelper.NotNull(userPrefix, "userPrefix");
            // The copy constructor takes every static entry, then the index initializers overwrite
            // same-named keys; with messageMaxLength "1000" the returned "message.maxlength" is
            // "1000", not "500". "message.imdisabled" is the inverse of the InstantMessaging flag:
            // flag present gives "false".
            return new Dictionary<string, string>(this.staticCapabilities)
                       {
                           ["message.imdisabled"] = supportedModalities.HasFlag(SupportedModalities.InstantMessaging) ? "false" : "true",
                           ["convention.id.contactprefix"] = userPrefix,
                           ["convention.contact.prefix"] = userPrefix,
                           ["convention.id.groupprefix"] = groupPrefix,
                           ["message.maxlength"] = messageMaxLength,
                           ["message.story.maxlength"] = storyMaxLength
                       };
        }

        /// <summary>
        /// Reduces a chat capability flag set to one scope string; the checks run from widest to
        /// narrowest and the first that holds decides.
        /// </summary>
        private static string GetChatCapabilitySupport(ChatCapabilitySupport chatCapabilitySupport)
        {
            // A value equal to None is reported as "false" before any flag is tested.
            if (chatCapabilitySupport.Equals(ChatCapabilitySupport.None))
            {
                return "false";
            }

            // Both Group and Private must be set; Group | Private gives "true".
            if (EnumerableUtilities.CreateEnumerable(ChatCapabilitySupport.Group, ChatCapabilitySupport.Private).All(cb => chatCapabilitySupport.HasFlag(cb)))
            {
                return "true";
            }

            // Reached only when Private is not also set, so Group alone gives "group".
            if (chatCapabilitySupport.HasFlag(ChatCapabilitySupport.Group))
            {
                return "group";
            }

            if (chatCapabilitySupport.HasFlag(ChatCapabilitySupport.Private))
            {
                return "private";
            }

            // A value with neither Group nor Private set also ends as "false".
            return "false";
        }

        /// <summary>
        /// Reports in which chat types a message part type may be used, reading the Private and
        /// Group entries of the map.
        /// </summary>
        private static string GetMessagePartTypeSupport(Type messagePartType, IReadOnlyDictionary<ChatType, IEnumerable<Type>> supportedMessagePartTypes)
        {
            AssertionHelper.NotNull(supportedMessagePartTypes, "supportedMessagePartTypes");

            // ContainsKey is tested first so a missing chat type counts as unsupported instead of
            // failing the indexer; Contains compares the listed Type objects for equality, so a
            // subclass of messagePartType does not count.
            var privateSupported = supportedMessagePartTypes.ContainsKey(ChatType.Private) && supportedMessagePartTypes[ChatType.Private].Contains(messagePartType);
            var groupSupported = supportedMessagePartTypes.ContainsKey(ChatType.Group) && supportedMessagePartTypes[ChatType.Group].Contains(messagePartType);
            // Both chat types supporting the part gives "true"; e.g. Group listing
            // DownloadLinkMessagePart and Private not listing it gives "group".
            if (groupSupported && privateSupported)
            {
                return "true";
            }

            if (groupSupported)
            {
                return "group";
            }

            if (privateSupported)
            {
                return "private";
            }

            return "false";
        }
    }
}

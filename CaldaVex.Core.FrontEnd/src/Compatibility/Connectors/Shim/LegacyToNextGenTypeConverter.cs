/*
 * Extension methods that turn front-end model values into their Collaboration-layer equivalents.
 * The enum converters map each named member to the member of the same name and throw
 * ArgumentException for any other value. ToNextGenHistorySearchOptions picks the target type by
 * testing the runtime type of the options against four subclasses in turn, converts the nested
 * date criteria and paging direction with the other methods here, and turns legacy message ids
 * into connector message ids through the supplied connector and timestamp provider.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors.Shim
{
    using System;
    using System.Linq;

    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Collaboration.Connectors.Search;
    using CaldaVex.Core.Collaboration.Model.Messages;
    using CaldaVex.Core.Collaboration.Model.Users;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.Common.Runtime;

    /// <summary />
    internal static class LegacyToNextGenTypeConverter
    {
        /// <summary />
        public static PresenceState ToNextGenPresenceState(this CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts.PresenceState presenceState)
        {
            // Each named member maps one-to-one; a value outside the enum, such as an integer
            // cast, falls to default.
            switch (presenceState)
            {
                case CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts.PresenceState.Available:
                    return PresenceState.Available;
                case CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts.PresenceState.AvailableIdle:
                    return PresenceState.AvailableIdle;
                case CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts.PresenceState.Away:
                    return PresenceState.Away;
                case CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts.PresenceState.BeRightBack:
                    return PresenceState.BeRightBack;
                case CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts.PresenceState.Busy:
                    return PresenceState.Busy;
                case CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts.PresenceState.BusyIdle:
                    return PresenceState.BusyIdle;
                case CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts.PresenceState.DoNotDisturb:
                    return PresenceState.DoNotDisturb;
                case CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts.PresenceState.Offline:
                    return PresenceState.Offline;
                case CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts.PresenceState.Unknown:
                    return PresenceState.Unknown;
                default:
                    // For a value outside the enum, formatting it prints its number, since there
                    // is no member name to print.
                    throw new ArgumentException(string.Format("Cannot convert unknown presence state '{0}'.", presenceState));
            }
        }
        
        /// <summary />
        public static UserField ToNextGenUserField(this CaldaVex.Core.FrontEnd.Compatibility.Model.Search.UserField userField)
        {
            // DisplayName, Email, FirstName, LastName, Company and Name each map to the member of
            // the same name.
            switch (userField)
            {
                case CaldaVex.Core.FrontEnd.Compatibility.Model.Search.UserField.DisplayName:
                    return UserField.DisplayName;
                case CaldaVex.Core.FrontEnd.Compatibility.Model.Search.UserField.Email:
                    return UserField.Email;
                case CaldaVex.Core.FrontEnd.Compatibility.Model.Search.UserField.FirstName:
                    return UserField.FirstName;
                case CaldaVex.Core.FrontEnd.Compatibility.Model.Search.UserField.LastName:
                    return UserField.LastName;
                case CaldaVex.Core.FrontEnd.Compatibility.Model.Search.UserField.Company:
                    return UserField.Company;
                case CaldaVex.Core.FrontEnd.Compatibility.Model.Search.UserField.Name:
                    return UserField.Name;
                default:
                    throw new ArgumentException(string.Format("Cannot convert unknown user field type '{0}'.", userField));
            }
        }
        
        /// <summary />
        public static CaldaVex.Core.Collaboration.Model.ChatType ToNextGetChatType(this CaldaVex.Core.FrontEnd.Compatibility.Model.ChatType chatType)
        {
            // Group, Private and Multiparty map to the Collaboration ChatType members of the same
            // name; every other value throws.
            switch (chatType)
            {
                case CaldaVex.Core.FrontEnd.Compatibility.Model.ChatType.Group:
                    return CaldaVex.Core.Collaboration.Model.ChatType.Group;
                case CaldaVex.Core.FrontEnd.Compatibility.Model.ChatType.Private:
                    return CaldaVex.Core.Collaboration.Model.ChatType.Private;
                case CaldaVex.Core.FrontEnd.Compatibility.Model.ChatType.Multiparty:
                    return CaldaVex.Core.Collaboration.Model.ChatType.Multiparty;
                default:
                    throw new ArgumentException(string.Format("Cannot convert unknown chat type '{0}'.", chatType));
            }
        }
        
        /// <summary />
        public static HistorySearchPagingDirection ToNextGenHistorySearchPagingDirection(this CaldaVex.Core.FrontEnd.Compatibility.Model.Search.HistorySearchPagingDirection searchPagingDirection)
        {
            // Next and Previous map across; any other value throws.
            switch (searchPagingDirection)
            {
                case CaldaVex.Core.FrontEnd.Compatibility.Model.Search.HistorySearchPagingDirection.Next:
                    return HistorySearchPagingDirection.Next;
                case CaldaVex.Core.FrontEnd.Compatibility.Model.Search.HistorySearchPagingDirection.Previous:
                    return HistorySearchPagingDirection.Previous;
                default:
                    throw new ArgumentException(string.Format("Cannot convert unknown history search paging direction '{0}'.", searchPagingDirection));
            }
        }
        
        /// <summary />
        public static HistorySearchOptions ToNextGenHistorySearchOptions(this CaldaVex.Core.FrontEnd.Compatibility.Model.Search.HistorySearchOptions historySearchOptions, IShimmableConnector connector, ITimestampProvider timestampProvider)
        {
            // All three are required on every call, even though the initial-criteria branch uses
            // neither connector nor timestampProvider.
            AssertionHelper.NotNull(historySearchOptions, "historySearchOptions");
            AssertionHelper.NotNull(connector, "connector");
            AssertionHelper.NotNull(timestampProvider, "timestampProvider");

            // The four casts are tried in this order and the first that succeeds decides, so a
            // type derived from an earlier-tested class would be converted as that earlier class.
            var initialCriteriaSearchOptions = historySearchOptions as CaldaVex.Core.FrontEnd.Compatibility.Model.Search.InitialCriteriaHistorySearchOptions;
            if (initialCriteriaSearchOptions != null)
            {
                // Null SearchString and SenderNames become empty values; ChatIdsByType is
                // flattened by concatenating each entry's Value, so {Group: [a, b], Private: [c]}
                // becomes [a, b, c] and the chat types are dropped; null becomes an empty
                // sequence.
                return new InitialCriteriaHistorySearchOptions(
                    initialCriteriaSearchOptions.Limit,
                    initialCriteriaSearchOptions.DateCriteria.ToNextGenSearchDateCriteria(),
                    initialCriteriaSearchOptions.MatchAll,
                    initialCriteriaSearchOptions.MatchCase,
                    initialCriteriaSearchOptions.MatchExact,
                    initialCriteriaSearchOptions.SearchString ?? string.Empty,
                    initialCriteriaSearchOptions.SenderNames ?? Enumerable.Empty<string>(),
                    initialCriteriaSearchOptions.ChatIdsByType?.SelectMany(kvp => kvp.Value).ToList() ?? Enumerable.Empty<string>());
            }

            var pagingCriteriaSearchOptions = historySearchOptions as CaldaVex.Core.FrontEnd.Compatibility.Model.Search.PagingCriteriaHistorySearchOptions;
            if (pagingCriteriaSearchOptions != null)
            {
                // Unlike the initial case, ChatId is passed as given without a null default. The
                // legacy MessageId goes through connector.GetGroupMessageId together with a UTC
                // timestamp read from the provider at this moment.
                return new PagingCriteriaHistorySearchOptions(
                    pagingCriteriaSearchOptions.Limit,
                    pagingCriteriaSearchOptions.DateCriteria.ToNextGenSearchDateCriteria(),
                    pagingCriteriaSearchOptions.MatchAll,
                    pagingCriteriaSearchOptions.MatchCase,
                    pagingCriteriaSearchOptions.MatchExact,
                    pagingCriteriaSearchOptions.SearchString ?? string.Empty,
                    pagingCriteriaSearchOptions.SenderNames ?? Enumerable.Empty<string>(),
                    connector.GetGroupMessageId(pagingCriteriaSearchOptions.MessageId, timestampProvider.GetUtcTimestamp()),
                    pagingCriteriaSearchOptions.Direction.ToNextGenHistorySearchPagingDirection(),
                    pagingCriteriaSearchOptions.ChatId);
            }

            // Only the limit, chat id and converted message id are carried; no date, match or text
            // criteria are passed.
            var contextualSearchOptions = historySearchOptions as CaldaVex.Core.FrontEnd.Compatibility.Model.Search.ContextualHistorySearchOptions;
            if (contextualSearchOptions != null)
            {
                return new CaldaVex.Core.Collaboration.Connectors.Search.ContextualHistorySearchOptions(
                    contextualSearchOptions.Limit,
                    contextualSearchOptions.ChatId,
                    connector.GetGroupMessageId(contextualSearchOptions.MessageId, timestampProvider.GetUtcTimestamp()));
            }

            // Same as the contextual case plus a paging direction converted by
            // ToNextGenHistorySearchPagingDirection.
            var pagingContiguousHistorySearchOptions = historySearchOptions as CaldaVex.Core.FrontEnd.Compatibility.Model.Search.PagingContiguousHistorySearchOptions;
            if (pagingContiguousHistorySearchOptions != null)
            {
                return new CaldaVex.Core.Collaboration.Connectors.Search.PagingContiguousHistorySearchOptions(
                    pagingContiguousHistorySearchOptions.Limit,
                    pagingContiguousHistorySearchOptions.ChatId,
                    connector.GetGroupMessageId(pagingContiguousHistorySearchOptions.MessageId, timestampProvider.GetUtcTimestamp()),
                    pagingContiguousHistorySearchOptions.Direction.ToNextGenHistorySearchPagingDirection());
            }

            // Reached for an options object that is none of the four checked subclasses.
            throw new ArgumentException(string.Format("Cannot convert unknown history search options '{0}'.", historySearchOptions));
        }
        
        /// <summary />
        private static HistorySearchDateCriteria ToNextGenSearchDateCriteria(this CaldaVex.Core.FrontEnd.Compatibility.Model.Search.HistorySearchDateCriteria searchCriteria)
        {
            // Null DateCriteria on a search options object stops here.
            AssertionHelper.NotNull(searchCriteria, "searchCriteria");

            // The any-date criteria has no values to carry, so a new instance is made.
            if (searchCriteria is CaldaVex.Core.FrontEnd.Compatibility.Model.Search.HistorySearchAnyDateCriteria)
            {
                return new HistorySearchAnyDateCriteria();
            }

            var onDateSearchCriteria = searchCriteria as CaldaVex.Core.FrontEnd.Compatibility.Model.Search.HistorySearchOnDateCriteria;
            if (onDateSearchCriteria != null)
            {
                // The legacy date is treated as Unix time and converted with
                // TimeUtilities.GetDateTimeFromUnixTime.
                return new HistorySearchOnDateCriteria(TimeUtilities.GetDateTimeFromUnixTime(onDateSearchCriteria.Date));
            }

            var rangeDateSearchCriteria = searchCriteria as CaldaVex.Core.FrontEnd.Compatibility.Model.Search.HistorySearchRangeDateCriteria;
            if (rangeDateSearchCriteria != null)
            {
                // Start and end are converted separately, in the same way as the single date
                // above; their order is passed on as given.
                return new HistorySearchRangeDateCriteria(TimeUtilities.GetDateTimeFromUnixTime(rangeDateSearchCriteria.StartDate), TimeUtilities.GetDateTimeFromUnixTime(rangeDateSearchCriteria.EndDate));
            }

            // Reached for a criteria object that is none of the three checked types.
            throw new ArgumentException(string.Format("Cannot convert unknown history search date criteria '{0}'.", searchCriteria));
        }
    }
}

/*
 * Supplies the web session's built-in message filters, Live Stream and My Mentions. It maps a
 * filter id string to its identifier, builds the matcher for each filter, and says whether a
 * filter keeps an unread count. The list of advertised filters is fixed in the constructor from
 * the session's supported modalities. Lookups by id, matcher creation and unread policy still work
 * for both filters even when none are advertised.
 */
namespace CaldaVex.Core.FrontEnd.Web
{
    using Collaboration.Connectors;
    using Common.Runtime;
    using Common.Utilities;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UserServices;
    using UserServices.Model;
    using UserServices.Model.Filters;
    using UserServices.Model.Favorites;
    using UserServices.Model.Groups;
    using UserServices.Session;

    internal sealed class WellKnownFiltersProvider : IWellKnownFiltersProvider
    {
        /// <summary>
        /// One static instance, created once per process, is handed to every My Mentions matcher
        /// built by any provider.
        /// </summary>
        private static readonly IMentionMatcher MentionMatcher = new MentionMatcher();

        /// <summary>
        /// Session state is used both to decide which filters are advertised and, later, by the My
        /// Mentions matcher.
        /// </summary>
        private readonly ISessionStateModel sessionStateModel;
        private readonly IGroupModelCollection groupsModel;
        private readonly IFavoritesModel favoritesModel;

        public WellKnownFiltersProvider(ISessionStateModel sessionStateModel, IGroupModelCollection groupsModel,
            IFavoritesModel favoritesModel)
        {
            AssertionHelper.NotNull(sessionStateModel, "sessionStateModel");
            AssertionHelper.NotNull(groupsModel, "groupsModel");
            AssertionHelper.NotNull(favoritesModel, "favoritesModel");

            this.sessionStateModel = sessionStateModel;
            this.groupsModel = groupsModel;
            this.favoritesModel = favoritesModel;

            // Filters are advertised only when the session supports instant messaging. Otherwise
            // the list is empty, and IsWellKnownFilter then returns false for every id. The list
            // is fixed here and is not refreshed if the modalities change later.
            WellKnownFilters = sessionStateModel.SupportedModalities.HasFlag(SupportedModalities.InstantMessaging)
                ? EnumerableUtilities.CreateEnumerable(
                    UserServices.Session.WellKnownFilters.LiveStream,
                    UserServices.Session.WellKnownFilters.MyMentions)
                : Enumerable.Empty<WellKnownFilterDescriptor>();
        }

        public IEnumerable<WellKnownFilterDescriptor> WellKnownFilters { get; }
        
        /// <summary>
        /// Builds a new matcher on each call. My Mentions gets the session state, groups and the
        /// shared mention matcher, and Live Stream gets favorites and groups.
        /// </summary>
        public IMessageMatcher CreateMessageMatcher(WellKnownFilterIdentifier wellKnownFilterIdentifier)
        {
            if (WellKnownFilterIdentifier.MyMentions == wellKnownFilterIdentifier)
            {
                return new MyMentionsMessageMatcher(sessionStateModel, groupsModel, MentionMatcher);
            }

            if (WellKnownFilterIdentifier.LiveStream == wellKnownFilterIdentifier)
            {
                return new LiveStreamMessageMatcher(favoritesModel, groupsModel);
            }

            // Any identifier other than the two handled values throws ArgumentException rather
            // than returning null.
            throw new ArgumentException($"Cannot create message matcher for unknown filter identifier '{wellKnownFilterIdentifier}'.");
        }

        /// <summary>
        /// Maps a filter id to its identifier whether or not the filter is currently advertised.
        /// The comparison ignores letter case, so an id differing from a descriptor's FilterId only
        /// in case still matches.
        /// </summary>
        public WellKnownFilterIdentifier GetWellKnownFilterIdentifier(string filterId)
        {
            AssertionHelper.NotNull(filterId, "filterId");

            if (filterId.Equals(UserServices.Session.WellKnownFilters.LiveStream.FilterId, StringComparison.OrdinalIgnoreCase))
            {
                return WellKnownFilterIdentifier.LiveStream;
            }

            if (filterId.Equals(UserServices.Session.WellKnownFilters.MyMentions.FilterId, StringComparison.OrdinalIgnoreCase))
            {
                return WellKnownFilterIdentifier.MyMentions;
            }

            // An unrecognized id throws, so check IsWellKnownFilter first when the id comes from
            // outside.
            throw new ArgumentException("Cannot determine well known filter identifier for unrecognized filter ID '" + filterId + "'.");
        }

        /// <summary>
        /// My Mentions keeps an unread count and Live Stream does not. Any other value throws
        /// instead of defaulting to false.
        /// </summary>
        public bool HasUnreadCount(WellKnownFilterIdentifier wellKnownFilterIdentifier)
        {
            if (WellKnownFilterIdentifier.MyMentions == wellKnownFilterIdentifier)
            {
                return true;
            }

            if (WellKnownFilterIdentifier.LiveStream == wellKnownFilterIdentifier)
            {
                return false;
            }

            throw new ArgumentException($"Cannot determine unread count policy for unknown filter type '{wellKnownFilterIdentifier}'.");
        }

        /// <summary>
        /// Unlike GetWellKnownFilterIdentifier, this checks only the advertised list, using the
        /// same case-insensitive comparison. For example, the Live Stream id returns false here in
        /// a session without instant messaging, yet it still maps to LiveStream there.
        /// </summary>
        public bool IsWellKnownFilter(string filterId)
        {
            AssertionHelper.NotNull(filterId, "filterId");

            return WellKnownFilters.Any(wellKnownFilter => filterId.Equals(wellKnownFilter.FilterId, StringComparison.OrdinalIgnoreCase));
        }
    }
}

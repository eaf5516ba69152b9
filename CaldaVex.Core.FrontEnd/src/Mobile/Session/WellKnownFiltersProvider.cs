/*
 * Maps mobile filter IDs to the two well-known filters, live stream and my mentions, and supplies
 * the message matcher and unread-count rule for each. Filter IDs are compared ordinally and
 * ignoring case against each descriptor's FilterId. The session state, group and favorites models
 * passed in are kept and handed to matchers on demand, while one static mention matcher is shared
 * by all instances. Unknown identifiers or IDs raise ArgumentException.
 */
using System;
using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.Favorites;
using CaldaVex.Core.FrontEnd.UserServices.Model.Filters;
using CaldaVex.Core.FrontEnd.UserServices.Model.Groups;
using CaldaVex.Core.FrontEnd.UserServices.Session;

namespace CaldaVex.Core.FrontEnd.Mobile.Session
{
    /// <summary>
    /// Provides mobile-specific logic for WellKnownFilters.
    /// </summary>
    internal sealed class WellKnownFiltersProvider : IWellKnownFiltersProvider
    {
        public WellKnownFiltersProvider(ISessionStateModel sessionStateModel, IGroupModelCollection groupsModel,
            IFavoritesModel favoritesModel)
        {
            AssertionHelper.NotNull(sessionStateModel, "sessionStateModel");
            AssertionHelper.NotNull(groupsModel, "groupsModel");
            AssertionHelper.NotNull(favoritesModel, "favoritesModel");
            this.sessionStateModel = sessionStateModel;
            this.groupsModel = groupsModel;
            this.favoritesModel = favoritesModel;
            // This list fixes which filters count as well known. IsWellKnownFilter searches it,
            // but GetWellKnownFilterIdentifier checks the same two descriptors directly, so adding
            // a filter here also needs matching cases there and in both switches.
            WellKnownFilters = new[]
                {
                    UserServices.Session.WellKnownFilters.LiveStream, 
                    UserServices.Session.WellKnownFilters.MyMentions
                }.CreateEnumerable();
        }

        /// <summary>
        /// Only MyMentions keeps an unread count; LiveStream does not, and any other enum value
        /// throws.
        /// </summary>
        public Boolean HasUnreadCount(WellKnownFilterIdentifier wellKnownFilterIdentifier)
        {
            switch (wellKnownFilterIdentifier)
            {
                case WellKnownFilterIdentifier.MyMentions:
                    return true;
                case WellKnownFilterIdentifier.LiveStream:
                    return false;
                default:
                    throw new ArgumentException(String.Format(
                        "Cannot determine unread count policy for unknown filter type '{0}'.",
                        wellKnownFilterIdentifier));
            }
        }

        public Boolean IsWellKnownFilter(String filterId)
        {
            AssertionHelper.NotNull(filterId, "filterId");

            // Because the comparison uses OrdinalIgnoreCase, an ID that differs from a
            // descriptor's FilterId only in letter case still matches.
            return WellKnownFilters
                .Any(wellKnownFilter => filterId.Equals(wellKnownFilter.FilterId, StringComparison.OrdinalIgnoreCase));
        }

        public WellKnownFilterIdentifier GetWellKnownFilterIdentifier(String filterId)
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
            // Callers can check IsWellKnownFilter first to avoid this exception for IDs that are
            // not well known.
            throw new ArgumentException(
                "Cannot determine well known filter identifier for unrecognized filter ID '" + filterId + "'.");
        }

        public IMessageMatcher CreateMessageMatcher(WellKnownFilterIdentifier wellKnownFilterIdentifier)
        {
            switch (wellKnownFilterIdentifier)
            {
                case WellKnownFilterIdentifier.LiveStream:
                    // A new matcher is created on each call. Live-stream matching uses the
                    // favorites and groups models, while mentions matching uses session state,
                    // groups and the shared mention matcher.
                    return new LiveStreamMessageMatcher(favoritesModel, groupsModel);
                case WellKnownFilterIdentifier.MyMentions:
                    return new MyMentionsMessageMatcher(sessionStateModel, groupsModel, MentionMatcher);
                default:
                    throw new ArgumentException(String.Format(
                        "Cannot create message matcher for unknown filter identifier '{0}'.",
                        wellKnownFilterIdentifier));
            }
        }

        public System.Collections.Generic.IEnumerable<WellKnownFilterDescriptor> WellKnownFilters { get; }

        /// <summary>
        /// Created once and shared by every provider instance and every MyMentions matcher it
        /// builds.
        /// </summary>
        private static readonly IMentionMatcher MentionMatcher = new MentionMatcher();
        private readonly IFavoritesModel favoritesModel;
        private readonly IGroupModelCollection groupsModel;
        private readonly ISessionStateModel sessionStateModel;
    }
}

/*
 * Policies that decide whether a message may raise a web notification, given whether it is an
 * alert and the ids of the filters it matched. The alerts policy passes alerts only and the all
 * policy passes every message. The chat policy passes while its chat id names a known user or
 * multiparty chat. The filter policy passes when any matched filter is a well-known filter with
 * the configured identifier. The composite policy ORs its members. Every policy asserts that the
 * filter list is non-null, even those that never read it.
 */
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Model.Filters;
using CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChats;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;

namespace CaldaVex.Core.FrontEnd.Web.Preferences {
    internal sealed class AlertsWebNotifiablePolicy : IWebNotifiablePolicy {

        public bool IsNotifiable(bool isAlert, IEnumerable<string> matchedFilters) {
            AssertionHelper.NotNull(matchedFilters, "matchedFilters");
            return isAlert;
        }

        public override string ToString() {
            return "[Alerts Web Notifiable Policy]";
        }
    }

    internal sealed class AllWebNotifiablePolicy : IWebNotifiablePolicy {

        public bool IsNotifiable(bool isAlert, IEnumerable<string> matchedFilters) {
            AssertionHelper.NotNull(matchedFilters, "matchedFilters");
            return true;
        }

        public override string ToString() {
            return "[All Web Notifiable Policy]";
        }
    }

    internal sealed class CompositeWebNotifiablePolicy : IWebNotifiablePolicy {

        /// <summary>
        /// The sequence is stored as passed, not copied, so it is enumerated again on every
        /// IsNotifiable call and in ToString.
        /// </summary>
        public CompositeWebNotifiablePolicy(IEnumerable<IWebNotifiablePolicy> notifiablePolicies) {
            AssertionHelper.NotNull(notifiablePolicies, "notifiablePolicies");
            NotifiablePolicies = notifiablePolicies;
        }

        public IEnumerable<IWebNotifiablePolicy> NotifiablePolicies { get; }

        public bool IsNotifiable(bool isAlert, IEnumerable<string> matchedFilters) {
            AssertionHelper.NotNull(matchedFilters, "matchedFilters");
            // Any stops at the first member that returns true. A composite with no members always
            // returns false.
            return NotifiablePolicies.Any(policy => policy.IsNotifiable(isAlert, matchedFilters));
        }

        public override string ToString() {
            return "[Composite Web Notifiable Policy: NotifiablePolicies='" + string.Join(",", NotifiablePolicies) + "']";
        }
    }

    internal sealed class InstantMessageBaseWebBaseNotifiablePolicy : IWebNotifiablePolicy {
        private readonly IUserModelCollection userModelCollection;
        private readonly IMultipartyChatModelCollection multipartyChatModelCollection;

        public InstantMessageBaseWebBaseNotifiablePolicy(string chatId, IUserModelCollection userModelCollection, IMultipartyChatModelCollection multipartyChatModelCollection) {
            AssertionHelper.NotNullOrEmpty(chatId, "chatId");
            AssertionHelper.NotNull(userModelCollection, "userModelCollection");
            AssertionHelper.NotNull(multipartyChatModelCollection, "multipartyChatModelCollection");
            ChatId = chatId;
            this.userModelCollection = userModelCollection;
            this.multipartyChatModelCollection = multipartyChatModelCollection;
        }

        public string ChatId { get; }

        /// <summary>
        /// The arguments are not used in the decision. The result depends only on whether the chat
        /// currently exists as a user or as a multiparty chat, so it can change as those
        /// collections change.
        /// </summary>
        public bool IsNotifiable(bool isAlert, IEnumerable<string> matchedFilters) {
            AssertionHelper.NotNull(matchedFilters, "matchedFilters");
            return userModelCollection.UserExists(ChatId) || multipartyChatModelCollection.HasModel(ChatId);
        }

        public override string ToString() {
            return "[Private Message Web Notifiable Policy: ChatId='" + ChatId + "']";
        }
    }

    internal sealed class WellKnownFilterBasedWebNotifiablePolicy : IWebNotifiablePolicy {

        private readonly IFilterSettingsModelCollection filterSettingsModelCollection;

        public WellKnownFilterBasedWebNotifiablePolicy(WellKnownFilterIdentifier wellKnownFilterIdentifier, IFilterSettingsModelCollection filterSettingsModelCollection) {
            AssertionHelper.NotNull(filterSettingsModelCollection, "filterSettingsModelCollection");
            this.filterSettingsModelCollection = filterSettingsModelCollection;
            WellKnownFilterIdentifier = wellKnownFilterIdentifier;
        }

        public WellKnownFilterIdentifier WellKnownFilterIdentifier { get; }

        public bool IsNotifiable(bool isAlert, IEnumerable<string> matchedFilters) {
            AssertionHelper.NotNull(matchedFilters, "matchedFilters");
            // Filter ids without a settings model are skipped, and models whose filter type is not
            // WellKnownFilterType never match. For example, with matched ids "a" and "b", where
            // "a" has no model and "b" is a well-known filter with this identifier, the result is
            // true. An empty list gives false.
            return matchedFilters.Any(filterId => {
                                          if (!filterSettingsModelCollection.HasModel(filterId)) {
                                              return false;
                                          }

                                          var wellKnownFilterType = filterSettingsModelCollection.GetModel(filterId).FilterType as WellKnownFilterType;
                                          return wellKnownFilterType != null && WellKnownFilterIdentifier == wellKnownFilterType.Identifier;
                                      }
            );
        }

        public override string ToString() {
            return $"[Well Known Filter Based Web Notifiable Policy: Well Known Filter='{WellKnownFilterIdentifier}']";
        }
    }
}

/*
 * Packages the state reported on a successful log-on: the user name and ID, a capabilities
 * dictionary, presence state descriptions, optional preferences and an external-user flag. Four
 * constructors cover each combination of with or without preferences and with or without the
 * external flag. The overloads that take preferences chain to their counterparts and then set
 * Preferences.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Events
{
    using System.Collections.Generic;
    using CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts;

    public class LogOnSuccessEvent : ChatEvent
    {
        public LogOnSuccessEvent(string loggedInUserName, string loggedInUserId, Dictionary<string, string> capabilities, IEnumerable<PresenceStateDescriptionPair> presence)
        {
            this.LoggedInUserName = loggedInUserName;
            this.LoggedInUserId = loggedInUserId;
            // Capabilities is getter-only, so only these constructors can set it. The dictionary
            // is stored by reference and stays mutable.
            this.Capabilities = capabilities;
            this.PresenceStates = presence;
        }

        public LogOnSuccessEvent(string loggedInUserName, string loggedInUserId, PreferencesBundle preferences, Dictionary<string, string> capabilities, IEnumerable<PresenceStateDescriptionPair> presence)
            : this(loggedInUserName, loggedInUserId, capabilities, presence)
        {
            this.Preferences = preferences;
        }

        /// <summary>
        /// Repeats the first constructor's assignments instead of chaining to it, so a property
        /// initialized in one of them must also be added to the other.
        /// </summary>
        public LogOnSuccessEvent(string loggedInUserName, string loggedInUserId, Dictionary<string, string> capabilities, IEnumerable<PresenceStateDescriptionPair> presence, bool loggedInUserIsExternal)
        {
            this.LoggedInUserName = loggedInUserName;
            this.LoggedInUserId = loggedInUserId;
            this.Capabilities = capabilities;
            this.PresenceStates = presence;
            this.LoggedInUserIsExternal = loggedInUserIsExternal;
        }

        /// <summary>
        /// The last parameter is named externalUser here but feeds LoggedInUserIsExternal, just
        /// like loggedInUserIsExternal in the overload it chains to.
        /// </summary>
        public LogOnSuccessEvent(string loggedInUserName, string loggedInUserId, PreferencesBundle preferences, Dictionary<string, string> capabilities, IEnumerable<PresenceStateDescriptionPair> presence, bool externalUser)
            : this(loggedInUserName, loggedInUserId, capabilities, presence, externalUser)
        {
            this.Preferences = preferences;
        }

        public Dictionary<string, string> Capabilities
        {
            get;
        }

        /// <summary>
        /// Stays false when a constructor without the external flag is used.
        /// </summary>
        public bool LoggedInUserIsExternal
        {
            get;
            set;
        }

        public string LoggedInUserName
        {
            get;
            set;
        }

        public string LoggedInUserId
        {
            get;
            set;
        }

        public PreferencesBundle Preferences
        {
            get;
            set;
        }

        public IEnumerable<PresenceStateDescriptionPair> PresenceStates
        {
            get;
            set;
        }

        internal override void Accept(IChatEventVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}

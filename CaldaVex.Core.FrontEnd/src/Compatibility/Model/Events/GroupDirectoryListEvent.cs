/*
 * Carries a list of Group objects, optionally with the search criteria string they relate to, as a
 * visitable chat event. The groups sequence is stored by reference.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Events
{
    using System.Collections.Generic;
    using CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts;

    public class GroupDirectoryListEvent : ChatEvent
    {
        public GroupDirectoryListEvent()
        {
        }

        /// <summary>
        /// Leaves SearchCriteria null. The two-argument overload sets both values.
        /// </summary>
        public GroupDirectoryListEvent(IEnumerable<Group> groups)
        {
            this.Groups = groups;
        }

        public GroupDirectoryListEvent(string searchCriteria, IEnumerable<Group> groups)
        {
            this.SearchCriteria = searchCriteria;
            this.Groups = groups;
        }

        public string SearchCriteria
        {
            get;
            set;
        }

        public IEnumerable<Group> Groups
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

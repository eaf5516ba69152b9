using System.Collections.Generic;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Directory;

namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Events
{
    /// <summary>
    /// Represents a response set of users from the server
    /// </summary>
    public class UserDirectoryListEvent : ChatEvent
    {
        /// <summary>
        /// Gets or sets the total number of users
        /// </summary>
        public int Total { get; set; }

        /// <summary>
        /// Gets or sets the collection of <see cref="DirectoryUser"/> objects
        /// </summary>
        public IEnumerable<DirectoryUser> Users { get; set;  }

        /// <summary>
        /// Total is set on its own and need not equal the number of Users, for example when a page
        /// of results is returned.
        /// </summary>
        internal override void Accept(IChatEventVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}

using System;
using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Model.Groups;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts
{
    /// <summary>
    /// A chat group conveys information about the group chat
    /// </summary>
    public class Group
    {
        public Group(string name, string id)
        {
            // All other constructors chain here, so every group starts with these defaults.
            Name = name;
            Id = id;
            // Minus one marks an unknown member count; Count is read-only, so it stays minus one
            // unless a constructor that takes a count is used.
            Count = -1;
            // File posting is allowed by default.
            EnableFilePost = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Group" /> class.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="id">Id.</param>
        /// <param name="subject">Subject.</param>
        /// <param name="users">Users.</param>
        public Group(string name, string id, string subject, ICollection<GroupUserDetails> users)
            : this(name, id, subject, string.Empty, users)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Group" /> class. For use on
        /// technologies that can receive group description and metadata
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="id">Id.</param>
        /// <param name="subject">Subject.</param>
        /// <param name="description">Description.</param>
        /// <param name="users">Users.</param>
        public Group(string name, string id, string subject, string description, ICollection<GroupUserDetails> users)
            : this(name, id, subject, description, users.Count)
        {
            // This assigns Description to itself, leaving the value already set by the chained
            // constructor in place.
            Description = Description;
            // Users is read-only and is set only here, so it is null for groups built through any
            // other constructor.
            Users = users;
        }

        /// <summary>
        /// Constructor for group chats with description
        /// </summary>
        /// <param name="name">Group Name</param>
        /// <param name="id">Group Id</param>
        /// <param name="subject">Group Subject</param>
        /// <param name="count">Number of users in group</param>
        public Group(string name, string id, string subject, int count)
            : this(name, id)
        {
            Subject = subject;
            // Count may be any integer; no check keeps it at zero or above.
            Count = count;
        }
        
        /// <summary>
        /// Constructor for group chats with description
        /// </summary>
        /// <param name="name">Group Name</param>
        /// <param name="id">Group Id</param>
        /// <param name="subject">Group Subject</param>
        /// <param name="description">Group Description</param>
        /// <param name="count">Number of users in the group</param> 
        public Group(string name, string id, string subject, string description, int count)
            : this(name, id, subject, count)
        {
            // Runs after the chained constructors, so this description replaces any earlier value.
            Description = description;
        }

        /// <summary>
        /// Gets or sets the AddIn
        /// </summary>
        public string AddIn { get; set; }

        /// <summary>
        /// Gets number in group
        /// </summary>
        public int Count { get; }

        /// <summary>
        /// Gets or sets chat group's description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets chat group's domain.
        /// </summary>
        public string Domain { get; set; }

        /// <summary>
        /// Gets or sets if group allows file posting
        /// </summary>
        public bool EnableFilePost { get; set;  }

        /// <summary>
        /// Gets or sets chat group's name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets chat group's id.
        /// </summary>
        public string Id { get; }

        /// <summary>
        /// Gets or sets chat group's subject.
        /// </summary>
        public string Subject { get; set;  }

        /// <summary>
        /// Gets or sets the metadata
        /// </summary>
        public IEnumerable<IGroupMetadata> Metadata { get; set; }
        
        /// <summary>
        /// Gets the users in the group
        /// </summary>
        public ICollection<GroupUserDetails> Users { get; }
    }
}

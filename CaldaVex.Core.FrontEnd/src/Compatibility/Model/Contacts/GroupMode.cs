using System.Collections.Generic;

namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts
{
    /// <summary>
    ///    Server defined Modes
    /// </summary>
    public class GroupMode
    {
        /// <summary>
        ///  Initializes a new instance of the <see cref = "GroupMode" /> class.
        /// </summary>
        /// <param name="values">Collection of GroupModeValues</param>
        public GroupMode(IEnumerable<GroupModeValue> values)
        {
            // The sequence is stored as given and not copied.
            Values = values;
        }

        /// <summary>
        /// Gets or sets the GroupModeValues of the Mode
        /// </summary>
        public IEnumerable<GroupModeValue> Values { get; set; }
    }
}

using System.Collections.Generic;

namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts
{
    /// <summary>
    /// The Mode
    /// </summary>
    public class Mode
    {
        /// <summary>
        ///  Initializes a new instance of the <see cref = "Mode" /> class.
        /// </summary>
        /// <param name="values">Collection of ModeValues</param>
        public Mode(IEnumerable<ModeValue> values)
        {
            // The sequence is stored as given and not copied.
            Values = values;
        }

        /// <summary>
        /// Gets or sets the ModeValues of the Mode
        /// </summary>
        public IEnumerable<ModeValue> Values { get; set; }
    }
}

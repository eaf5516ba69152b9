using System.Globalization;

namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts
{
    /// <summary>
    /// Holds a presence state as an <see cref="PresenceState"/> and a description, for example: Available - "Lunch"
    /// </summary>
    public class PresenceStateDescriptionPair
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PresenceStateDescriptionPair"/> class.
        /// </summary>
        public PresenceStateDescriptionPair(PresenceState state, string description)
        {
            // Neither value is checked; a null description is accepted.
            State = state;
            Description = description;
        }

        /// <summary>
        /// Gets or sets the user defined description for this presence, eg. "in a meeting until 3pm"
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="PresenceState"/> for this presence object.
        /// </summary>
        public PresenceState State { get; set; }

        /// <summary>
        /// Overridden.
        /// </summary>
        /// <returns><see cref="string"/></returns>
        public override string ToString()
        {
            // Invariant culture keeps the text the same on every locale, for example "Lunch
            // (Available)"; a null description gives " (Available)".
            return string.Format(CultureInfo.InvariantCulture, "{0} ({1})", Description, State);
        }
    }
}

namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts
{
    /// <summary>
    /// Specifies the presence state of a user.
    /// </summary>
    public enum PresenceState
    {
        /// <summary>
        /// These values match the agent PresenceState one for one; change both enums together.
        /// </summary>
        Unknown = 0,
        Available = 100,
        AvailableIdle = 150,
        Busy = 200,
        BusyIdle = 250,
        DoNotDisturb = 300,
        BeRightBack = 400,
        Away = 500,
        Offline = 600,
    }
}

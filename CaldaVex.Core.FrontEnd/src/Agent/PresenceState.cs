namespace CaldaVex.Core.FrontEnd.Agent
{
    /// <summary>
    /// Specifies the presence state of an agent.
    /// </summary>
    public enum PresenceState
    {
        /// <summary>
        /// The values are spaced by hundreds, with idle variants at +50, for example Available 100
        /// and AvailableIdle 150. They match the contacts PresenceState, so the two enums can be
        /// converted by casting.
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

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence
{
    /// <summary>
    /// The type of presence note.
    /// </summary>
    public enum WrappedNoteType
    {
        /// <summary>
        /// A note written by the user.
        /// </summary>
        Personal,

        /// <summary>
        /// An out-of-office note.
        /// </summary>
        OutOfOffice,

        Unknown
    }
}

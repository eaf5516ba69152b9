using System;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence
{
    /// <summary>
    /// Composite class that describes data within the Personal Note or Out of Office Note
    /// categories in Microsoft Skype for Business Online and management client through the Unified
    /// Communications Managed API (UCMA) 5.0 Core SDK.
    /// </summary>
    public sealed class WrappedNote
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WrappedNote"/> class.
        /// </summary>
        /// <param name="message">The textual data for the note.</param>
        /// <param name="noteType">A <see cref="WrappedNoteType"/> value that specifies the type of note.</param>
        /// <param name="publishTime">The date and time (UTC) that the note was published.</param>
        public WrappedNote(string message, WrappedNoteType noteType, DateTime publishTime)
        {
            // None of these values is checked, and the publish time's Kind is not enforced as UTC.
            this.Message = message;
            this.NoteType = noteType;
            this.PublishTime = publishTime;
        }

        /// <summary>
        /// Gets the textual data for the note.
        /// </summary>
        public string Message { get; }

        /// <summary>
        /// Gets a <see cref="WrappedNoteType"/> value that specifies the type of note.
        /// </summary>
        public WrappedNoteType NoteType { get; }

        /// <summary>
        /// Gets the date and time (UTC) that the note was published.
        /// </summary>
        public DateTime PublishTime { get; }
    }
}

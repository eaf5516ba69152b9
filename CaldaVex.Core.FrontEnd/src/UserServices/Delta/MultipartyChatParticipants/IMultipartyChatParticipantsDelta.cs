using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Multiparty;
using System;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.MultipartyChatParticipants
{
    /// <summary>
    /// Tracks participant changes in one multiparty chat. Error updates are flushed separately from
    /// normal updates, so each kind is cleared on its own.
    /// </summary>
    internal interface IMultipartyChatParticipantsDelta : IDisposable
    {
        /// <summary>
        /// Raised when the participants model changes, so a flush can be scheduled.
        /// </summary>
        event EventHandler<DeltaChangedEventArgs<object>> DeltaChanged;

        /// <summary>
        /// Get any <see cref="MultipartyChatParticipantsUpdate"/> that need to be made to the
        /// <see cref="Multiparty Chat Participants"/> delta since there is error or partial success at UMS, then call revert.
        /// </summary>
        /// <returns>
        /// A <see cref="MultipartyChatParticipantsUpdate"/> representing any changes that need to be pushed to connected clients.
        /// </returns>
        MultipartyChatParticipantsUpdate FlushParticipantErrorUpdates();

        /// <summary>
        /// Get any changes that need to be made to the <see cref="Multiparty Chat Participants"/> delta since the last call to Flush that still 
        /// differ from last call to Revert, then call Revert.
        /// </summary>
        /// <returns>
        /// A <see cref="MultipartyChatParticipantsUpdate"/> representing any changes that need to be pushed to connected clients.
        /// or an empty list if not found.
        /// </returns>
        MultipartyChatParticipantsUpdate Flush();

        /// <summary>
        /// Revert all changes made to the <see cref="Multiparty Chat Participants"/> delta since the last call to Revert, or if Revert has never been called since any
        /// changes ever happened.
        /// </summary>
        void Revert();

        /// <summary>
        /// Do a vertical revert of all changes made to the <see cref="Multiparty Chat Participants"/> delta based on a list of
        /// <see cref="MultipartyChatParticipantsUpdate"/> that are reflected by Presence.
        /// </summary>
        /// <param name="multipartyChatParticipantsUpdate">The <see cref="MultipartyChatParticipantsUpdate"/> list used to reflect the <see cref="Presence"/> </param>
        void Revert(MultipartyChatParticipantsUpdate multipartyChatParticipantsUpdate);
    }
}

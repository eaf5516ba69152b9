/*
 * Disposable contract for changing the local user's published presence: it resets it or sets the
 * machine state, the user state or a note, each asynchronously.
 */
using System;
using System.Threading.Tasks;

using CaldaVex.Core.Collaboration.Model.Users;

namespace CaldaVex.Core.Ucma.Presence
{
    internal interface ILocalPresenceManager : IDisposable
    {
        Task ResetPresenceAsync();
        Task SetMachineStateAsync(PresenceState machineState);
        Task SetUserNoteAsync(string presenceNote);
        Task SetUserStateAsync(PresenceState userState);
    }
}

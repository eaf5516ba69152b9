/*
 * Contract for a disposable tracker of pending user changes. It raises an event when they change,
 * and either hands them out as sendable updates or reverts them.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Users
{
    using System;
    using System.Collections.Generic;

    using Protocol.Model.Users;

    internal interface IUserDelta : IDisposable
    {
        event EventHandler<DeltaChangedEventArgs<object>> DeltaChanged;
        void Revert();
        void Revert(IEnumerable<AbstractUserUpdate> sendableUserUpdates);
        IEnumerable<AbstractUserUpdate> Flush();
        /// <summary>
        /// Flushes only the pending changes of the listed update types.
        /// </summary>
        IEnumerable<AbstractUserUpdate> Flush(IEnumerable<UserUpdateType> userUpdateTypes);
    }
}

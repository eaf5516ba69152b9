/*
 * Internal queue of actions, each paired with a typed state argument, plus a Start method.
 */
using System;

namespace CaldaVex.Core.FrontEnd.UserServices
{
    internal interface IActionQueue
    {
        void Enqueue<TState>(Action<TState> action, TState state);
        void Start();
    }
}

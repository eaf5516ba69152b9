/*
 * Disposable entry point that handles each incoming persistent connection asynchronously.
 */
using CaldaVex.Core.FrontEnd.UserServices.Connection;
using System;
using System.Threading.Tasks;

namespace CaldaVex.Core.FrontEnd.UserServices.Concierge
{
    public interface IFrontDeskConcierge : IDisposable
    {
        Task HandleConnectionAsync(IPersistentConnection persistentConnection);
    }
}

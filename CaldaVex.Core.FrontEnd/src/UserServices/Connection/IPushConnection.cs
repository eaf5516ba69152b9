/*
 * Disposable channel that sends one push response with notification options, asynchronously.
 */
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;
using System;
using System.Threading.Tasks;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection
{
    public interface IPushConnection : IDisposable
    {
        Task SendAsync(IPushResponse response, IPushNotificationOptions options);
    }
}

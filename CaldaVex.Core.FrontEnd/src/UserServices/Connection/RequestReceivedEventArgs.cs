using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;
using System;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection
{
    /// <summary>
    /// A <see cref="EventArgs"/> that describes a 
    /// <see cref="IClientRequest"/> received as part 
    /// of a persistent connection.
    /// </summary>
    public sealed class RequestReceivedEventArgs : EventArgs
    {
        /// <summary>
        /// Creates a new <see cref="RequestReceivedEventArgs"/>.
        /// </summary>
        /// <param name="request">the request that is being sent (cannot be <code>null</code>)</param>
        /// <param name="completionHandle">a completion handle that can be used to complete the request (cannot be <code>null</code>)</param>
        public RequestReceivedEventArgs(IClientRequest request, IAsyncCompletionHandle completionHandle)
        {
            // Both values are required because listeners read the request and use the handle to
            // answer it.
            AssertionHelper.NotNull(request, nameof(request));
            AssertionHelper.NotNull(completionHandle, nameof(completionHandle));

            this.Request = request;
            this.CompletionHandle = completionHandle;
        }

        /// <summary>
        /// The request being received.
        /// </summary>
        public IClientRequest Request { get; }

        /// <summary>
        /// The completion handle to use to respond to the request (can be used
        /// at most once).
        /// </summary>
        public IAsyncCompletionHandle CompletionHandle { get; }
    }
}

using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Connection;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace CaldaVex.Core.FrontEnd.UserServices.Concierge
{
    /// <summary>
    /// Implementation of <see cref="IFrontDeskConcierge"/>.
    /// </summary>
    public sealed class FrontDeskConcierge : IFrontDeskConcierge
    {
        /// <summary>
        /// Buffer object used to buffer concierge operations so that they're handled one-at-a-time.
        /// </summary>
        private readonly ISimpleAsyncOperationBuffer asyncOperationBuffer;

        /// <summary>
        /// IEnumerable over the registered second line concierges which will be used to handle incoming log on requests.
        /// </summary>
        private readonly IEnumerable<ISecondLineConcierge> secondLineConcierges;

        /// <summary>
        /// Flag indicating whether or not the concierge has been disposed.
        /// </summary>
        private readonly DisposalFlag disposalFlag = new DisposalFlag("Front Desk Concierge");


        /// <summary>
        /// Creates a new FrontDeskConcierge instance with the specified parameters
        /// </summary>
        /// <param name="secondLineConcierges">IEnumerable over the registered second line concierges which will be used
        /// to handle incoming log on requests.</param>
        public FrontDeskConcierge(IEnumerable<ISecondLineConcierge> secondLineConcierges)
        {
            // Sanity check given parameters:
            AssertionHelper.NotNull(secondLineConcierges, "secondLineConcierges");
            
            // The sequence is stored as given, not copied, so it is enumerated again for every
            // request received on every connection and must stay valid for the life of this
            // concierge.
            this.secondLineConcierges = secondLineConcierges;
            // Each front desk concierge owns its own buffer, so connection operations are only
            // serialised against other connections handled by this instance.
            asyncOperationBuffer = new DefaultAsyncOperationBuffer();
        }


        /// <summary>
        /// <see cref="IFrontDeskConcierge.HandleConnectionAsync"/>
        /// </summary>
        public async Task HandleConnectionAsync(IPersistentConnection persistentConnection)
        {
            // Sanity check the given parameter:
            AssertionHelper.NotNull(persistentConnection, "persistentConnection");

            // Assert that we are not disposed:
            disposalFlag.AssertNotDisposed("Cannot handle incoming connection as the concierge has been disposed.");

            // Enqueue the handle request operation so that it will be processed in order:
            await asyncOperationBuffer
                .EnqueueAsync(new HandleConnectionAsyncOperation(persistentConnection, secondLineConcierges));
        }

        /// <summary>
        /// <see cref="IDisposable.Dispose"/>
        /// </summary>
        public void Dispose()
        {
            // Attempt to set the disposal flag. If we fail, return immediately as we are already disposed:
            if (!disposalFlag.TrySet())
                return;

            // Cancel all registered async operations:
            asyncOperationBuffer.CancelAll(true);
        }
    }


    /// <summary>
    /// Exception thrown when a protocol error occurs during connection via the concierge.
    /// </summary>
    [Serializable]
    public sealed class ConciergeProtocolException : Exception
    {
        /// <summary>
        /// Creates a new ConciergeProtocolException instance with the specified message.
        /// </summary>
        /// <param name="message">Message describing the problem which occured.</param>
        public ConciergeProtocolException(String message) : base(message)
        {
        }

        /// <summary>
        /// Creates a new ConciergeProtocolException instance with the specified message and inner exception.
        /// </summary>
        /// <param name="message">Message describing the problem which occured.</param>
        /// <param name="innerException">Exception that is ultimately causing this exception to be thrown.</param>
        public ConciergeProtocolException(String message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Creates a new ConciergeProtocolException instance from serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The serialization context.</param>
        private ConciergeProtocolException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}

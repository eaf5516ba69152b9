using System;
using System.Collections.Concurrent;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Utilities;

namespace CaldaVex.Core.Ucma.Conversations
{
    /// <summary>
    /// A relayed audio call for <a href="https://technet.microsoft.com/en-us/library/hh338829.aspx#BKMK_TrustClient">Trusted Clients</a>.
    /// </summary>
    public interface IRelayingAudioCall : IWrappedCall, IEventWrapper, System.IDisposable
    {
        /// <summary>
        /// Invoked when the call is ended by the remote user.
        /// </summary>
        event EventHandler<CallEndedEventArgs> CallEnded;

        /// <summary>
        /// Invoked when the remote user has requested a call which will be relayed.
        /// </summary>
        event EventHandler<CallOfferReceivedEventArgs> CallOfferReceived;

        /// <summary>
        /// Invoked when the remote user has ACCEPTED a call which will be relayed.
        /// </summary>
        event EventHandler<CallAnswerReceivedEventArgs> CallAnswerReceived;

        /// <summary>
        /// Get the call's MediaSessionID.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Begins a new call relay.
        /// </summary>
        /// <param name="destinationUri">The destination URI for the message.</param>
        /// <param name="offer">The SDP offer to send.</param>
        /// <returns>The tasks for the 'send' operation which completes when the call setup request is sent.</returns>
        System.Threading.Tasks.Task StartAsync( string destinationUri, string offer );

        /// <summary>
        /// Answers an inbound call relay.
        /// </summary>
        /// <param name="offer">The SDP offer to send.</param>
        /// <returns>The tasks for the 'send' operation which completes when the call setup request is sent.</returns>
        System.Threading.Tasks.Task StartAsync( string offer );

        /// <summary>
        /// Renegotiates an inbound call relay.
        /// </summary>
        /// <param name="offer">The SDP offer to send.</param>
        /// <returns>The tasks for the 'send' operation which completes when the call setup request is sent.</returns>
        System.Threading.Tasks.Task RenegotiateAsync( string offer );

        /// <summary>
        /// Completes an outbound call relay's negotiations.
        /// </summary>
        /// <param name="answer">The SDP answer to send.</param>
        /// <returns>The tasks for the 'send' operation which completes when the call setup request is sent.</returns>
        System.Threading.Tasks.Task SendAnswerAsync( string answer );
    }
}

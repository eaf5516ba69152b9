namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.FileTransfer
{
    internal enum MediaSessionNotificationReason
    {
        // Initial offer
        AllocateLocalEndPointsFailed,
        /// <summary>
        /// Reasons are grouped by the negotiation stage that raises them.
        /// </summary>
        PreparingNewMedia,
        MediaDeclined,

        // Subsequent offers
        NegotiatingMedia,
        MediaFailure,
        /// <summary>
        /// Raised when an RTP stream times out during subsequent offers.
        /// </summary>
        RtpStreamTimeout,

        // Initial answer
        SetAnswerSucceeded,
        GetAnswerSucceeded,
        AnswerNotAcceptable,

        // Subsequent answer
        SetAnswerMediaFailure,

        // ICE callbacks
        ConnectivityChecksCompleted,
        /// <summary>
        /// ICE outcome; a failure here means no media path was confirmed.
        /// </summary>
        ConnectivityChecksFailed,

        // Early media callback
        EarlyMediaReceived,

        // Delayed offer
        ReceiveStreamActive,

        // ICE refresh
        RefreshICECredentials,

        // ICE callbacks
        MediaConnectivityEstablished,

        // Cleanup notifications
        MediaDisposed,
        /// <summary>
        /// Cleanup reasons come last, after media is disposed or the session ends.
        /// </summary>
        MediaSessionTerminated
    }
}

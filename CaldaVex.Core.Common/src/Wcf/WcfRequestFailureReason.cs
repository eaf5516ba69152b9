namespace CaldaVex.Core.Common.Wcf
{
    /// <summary>
    /// The reasons a WCF request can fail with.
    /// </summary>
    public enum WcfRequestFailureReason
    {
        /// <summary>The request or its channel was not made correctly (e.g. a faulted or misconfigured channel).</summary>
        CreatedIncorrectly,

        /// <summary>The server answered with a server error (5xx) or could not be reached.</summary>
        HttpServerError,

        /// <summary>The connection broke while the request or response was sent.</summary>
        IoFailure,

        /// <summary>The response was larger than the channel accepts.</summary>
        MessageSizeExceeded,

        /// <summary>The request did not complete in time.</summary>
        Timeout,

        /// <summary>The server answered with a status code that is neither success nor an error listed here.</summary>
        UnknownStatusCode,

        /// <summary>The request failed for a reason not listed here.</summary>
        UnmappedFailureReason,

        /// <summary>The server refused the credentials (401).</summary>
        Unauthorized,

        /// <summary>The service answered with a SOAP fault, which is the inner exception.</summary>
        RequestFailed
    }
}

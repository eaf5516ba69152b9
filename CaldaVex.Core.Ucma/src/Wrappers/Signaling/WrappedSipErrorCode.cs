/*
 * Named SIP response status codes, where each nonzero value equals its numeric code, so a raw
 * status code casts straight to the enum.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Signaling
{
    /// <summary>
    /// Specifies the SIP status line status code.
    /// </summary>
    public enum WrappedSipErrorCode
    {
        /// <summary>
        /// Zero is not a SIP status code and marks an unrecognised one.
        /// </summary>
        Unknown = 0,

        BadRequest = 400,

        Unauthorized = 401,

        Forbidden = 403,

        NotFound = 404,

        TimedOut = 408,

        Gone = 410,

        TemporarilyUnavailable = 480,

        CallDoesNotExist = 481,

        NotAcceptable = 488,

        BusyHere = 486,

        /// <summary>
        /// Codes in the 600 range are global failures.
        /// </summary>
        BusyEverywhere = 600,

        Decline = 603,

        DoesNotExist = 604
    }
}

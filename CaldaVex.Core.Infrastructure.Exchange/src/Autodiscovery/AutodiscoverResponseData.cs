/*
 * Immutable result of parsing an Autodiscover response: a top-level error code and message plus
 * the per-user responses that AutodiscoverResponseDataConverter reads.
 */
using System;
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Infrastructure.Exchange.Autodiscovery
{
    internal sealed class AutodiscoverResponseData : IAutodiscoverResponseData
    {
        /// <summary>
        /// Only userResponses is checked for null; errorMessage is stored as given and may be null.
        /// </summary>
        public AutodiscoverResponseData(AutodiscoverErrorCode errorCode, String errorMessage, IEnumerable<AutodiscoverUserResponse> userResponses)
        {
            AssertionHelper.NotNull(userResponses, "userResponses");

            this.ErrorCode = errorCode;
            this.ErrorMessage = errorMessage;
            this.UserResponses = userResponses;
        }

        public AutodiscoverErrorCode ErrorCode { get; }
        public String ErrorMessage { get; }
        public IEnumerable<AutodiscoverUserResponse> UserResponses { get; }

        public override String ToString()
        {
            // Interpolating UserResponses uses the sequence's own ToString, which for common
            // collection types prints the type name rather than the items.
            return $"[AutodiscoverResponseData ErrorCode='{this.ErrorCode}' ErrorMessage='{this.ErrorMessage}' UserResponse='{this.UserResponses}']";
        }
    }
}

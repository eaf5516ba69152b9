/*
 * Reports whether a batch upload was refused by the throttle policy (true) or went to the
 * connector (false).
 */
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Throttling;

namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors.Throttling
{
    internal sealed class ThrottledFileUploadResult
    {
        public ThrottledFileUploadResult(bool isThrottled)
        {
            this.IsThrottled = isThrottled;
        }

        public bool IsThrottled { get; }
    }
}

/*
 * Pairs a file download response with a throttle policy operation so a caller receives both
 * together.
 */
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Throttling;

namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors.Throttling
{
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.FrontEnd.Compatibility.Model;
    using CaldaVex.Core.FrontEnd.Compatibility.Model.FileTransfer;

    internal sealed class ThrottledFileDownloadResult
    {
        public ThrottledFileDownloadResult(FileDownloadResponse response, IThrottlePolicyOperation operation)
        {
            AssertionHelper.NotNull(response, nameof(response));
            this.FileDownloadResponse = response;
            // Only the response is checked with AssertionHelper.NotNull; the operation is stored
            // as given and may be null.
            this.ThrottlePolicyOperation = operation;
        }

        public FileDownloadResponse FileDownloadResponse { get; }
        public IThrottlePolicyOperation ThrottlePolicyOperation { get; }
    }
}

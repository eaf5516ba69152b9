/*
 * Adapts a UCMA application endpoint. The base wrapper covers shared local-endpoint behaviour, and
 * the constructor adds wrappers for the underlying real-time endpoint and for presence services.
 */
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Infrastructure.Ucma50.Signaling;
using CaldaVex.Core.Infrastructure.Ucma50.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using Microsoft.Rtc.Collaboration;
using Microsoft.Rtc.Signaling;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration
{
    internal sealed class WrappedApplicationEndpoint : WrappedLocalEndpoint
    {
        public WrappedApplicationEndpoint(LocalEndpoint localEndpoint, IExecutionContext executionContext)
            : base(localEndpoint, executionContext)
        {
            // Only the presence wrapper receives the execution context; the real-time endpoint
            // wrapper is built from the inner endpoint alone.
            this.InnerEndpoint = new WrappedRealTimeEndpoint<RealTimeEndpoint>(localEndpoint.InnerEndpoint);
            this.PresenceServices = new WrappedApplicationEndpointPresenceServices(localEndpoint.PresenceServices, executionContext);
        }
    }
}

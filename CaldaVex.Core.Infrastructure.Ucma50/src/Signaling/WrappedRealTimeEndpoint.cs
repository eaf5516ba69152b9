/*
 * Wraps a UCMA RealTimeEndpoint of type T, exposing its Gruu and session-timer intervals through
 * IWrappedRealTimeEndpoint by reading and writing the inner endpoint directly.
 */
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography.X509Certificates;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Signaling;
using Microsoft.Rtc.Signaling;
using CaldaVex.Core.Ucma.Wrappers.Utilities;

namespace CaldaVex.Core.Infrastructure.Ucma50.Signaling {
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
    internal class WrappedRealTimeEndpoint<T> : IWrappedRealTimeEndpoint, IEventWrapper
        where T : RealTimeEndpoint
    {
        public WrappedRealTimeEndpoint(T realTimeEndpoint)
        {
            AssertionHelper.NotNull(realTimeEndpoint, "realTimeEndpoint");

            InnerEndpoint = realTimeEndpoint;
        }

        protected T InnerEndpoint { get; }

        #region IWrappedRealTimeEndpoint Members

        public string Gruu => InnerEndpoint.Gruu;

        /// <summary>
        /// The setter writes straight to the inner endpoint, so any range checks or exceptions come
        /// from it, not from this wrapper.
        /// </summary>
        public int DesiredSessionTimerInterval {
            get => InnerEndpoint.DesiredSessionTimerInterval;
            set => InnerEndpoint.DesiredSessionTimerInterval = value;
        }

        public int MinimumSessionTimerInterval {
            get => InnerEndpoint.MinimumSessionTimerInterval;
            set => InnerEndpoint.MinimumSessionTimerInterval = value;
        }

        #endregion

        #region IEventWrapper Members

        /// <summary>
        /// Empty because this class subscribes to no endpoint events. A derived class that does
        /// subscribe can override it to detach.
        /// </summary>
        public virtual void UnregisterEventHandlers()
        {
        }

        #endregion
    }
}

/*
 * Holds shim state for one connector: a settable flag for whether the log-on success event was
 * sent, and a user id read from the wrapped connector.
 */
using System;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors.Shim
{
    public sealed class ShimConnectorState : IShimConnectorState
    {
        private readonly IShimmableConnector shimmableConnector;

        public ShimConnectorState(IShimmableConnector shimmableConnector)
        {
            // Rejects a null connector here, so LoggedOnUserId never has to dereference null.
            AssertionHelper.NotNull(shimmableConnector, "shimmableConnector");
            this.shimmableConnector = shimmableConnector;
        }

        /// <summary>
        /// Starts false, and is changed only by outside callers.
        /// </summary>
        public bool SentLogOnSuccessEvent { get; set; }

        /// <summary>
        /// Reads through to the connector on every access, so it follows later changes to
        /// LocalUserId.
        /// </summary>
        public String LoggedOnUserId { get {return shimmableConnector.LocalUserId;} }
    }
}

/*
 * Pairs a legacy front-end connector with a collaboration-layer connector, rejecting null for
 * either at construction and exposing both unchanged through read-only properties.
 */
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors
{
    public sealed class CoupledConnector<TLegacyConnector, TNewConnector> : ICoupledConnector<TLegacyConnector, TNewConnector>
        where TLegacyConnector : IConnector
        where TNewConnector : class, Collaboration.Connectors.IConnector
    {
        public CoupledConnector(TLegacyConnector legacyConnector, TNewConnector connector)
        {
            // Each argument is checked against its interface type, so the check applies to any
            // concrete type argument.
            AssertionHelper.NotNull<IConnector>(legacyConnector, nameof(legacyConnector));
            AssertionHelper.NotNull<Collaboration.Connectors.IConnector>(connector, nameof(connector));

            LegacyConnector = legacyConnector;
            Connector = connector;
        }

        public TLegacyConnector LegacyConnector { get; }

        public TNewConnector Connector { get; }
    }
}

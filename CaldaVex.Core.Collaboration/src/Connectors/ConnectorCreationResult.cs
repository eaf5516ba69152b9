namespace CaldaVex.Core.Collaboration.Connectors
{
    using CaldaVex.Core.Common.Runtime;

    /// <summary>
    /// The transformation data may be null; only the connector is required.
    /// </summary>
    public sealed class ConnectorCreationResult<TConnector, TTransformationData>
    {
        public ConnectorCreationResult(TConnector connector, TTransformationData transformationData)
        {
            // This null check accepts any type argument, including value types, which are never
            // null.
            AssertionHelper.NotNull(connector, nameof(connector));
            this.Connector = connector;
            this.TransformationData = transformationData;
        }

        public TConnector Connector { get; }

        public TTransformationData TransformationData { get; }
    }
}

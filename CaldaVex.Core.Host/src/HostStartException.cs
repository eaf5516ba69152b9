namespace CaldaVex.Core.Host
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    ///     Thrown when a start step refuses to start the back end.
    /// </summary>
    [Serializable]
    internal sealed class HostStartException : Exception
    {
        public HostStartException(string message)
            : base(message)
        {
        }

        private HostStartException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}

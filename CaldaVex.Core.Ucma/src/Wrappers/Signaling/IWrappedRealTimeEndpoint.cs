using CaldaVex.Core.Ucma.Wrappers.Utilities;

namespace CaldaVex.Core.Ucma.Wrappers.Signaling
{
    /// <summary>
    /// Represents the properties and methods common to <see cref="IWrappedSipEndpoint"/> instances.
    /// </summary>
    public interface IWrappedRealTimeEndpoint : IEventWrapper
    {
        /// <summary>
        /// Gets or sets the desired session timer interval.
        /// </summary>
        int DesiredSessionTimerInterval { get; set; }

        /// <summary>
        /// Gets the globally routable user agent URI for the current endpoint.
        /// </summary>
        string Gruu { get; }

        /// <summary>
        /// Gets or sets the minimum session timer interval.
        /// </summary>
        int MinimumSessionTimerInterval { get; set; }
    }
}

namespace CaldaVex.Core.FrontEnd.UserServices.Observation {
    /// <summary>
    /// Implements <see cref="IObservationState"/>.
    /// </summary>
    internal sealed class ObservationState : IObservationState {
        /// <summary>
        /// Gets or sets a value indicating whether the delegate instance is ready to respond.
        /// </summary>
        /// <value><see langword="true" /> if the session has been initialized, otherwise <see langword="false" />.</value>
        public bool IsReadyForResponses { get; set; } = false;
    }
}

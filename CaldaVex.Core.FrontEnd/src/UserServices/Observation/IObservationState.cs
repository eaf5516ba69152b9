namespace CaldaVex.Core.FrontEnd.UserServices.Observation
{

    /// <summary>
    /// Contract of <see cref="ObservationState"/>, as its callers use it.
    /// </summary>
    internal interface IObservationState
    {
        /// <summary>
        /// Gets or sets a value indicating whether the delegate instance is ready to respond.
        /// </summary>
        /// <value><see langword="true" /> if the session has been initialized, otherwise <see langword="false" />.</value>
        bool IsReadyForResponses { get; set; }
    }
}

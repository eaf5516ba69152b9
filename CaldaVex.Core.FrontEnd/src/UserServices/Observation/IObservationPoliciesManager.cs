namespace CaldaVex.Core.FrontEnd.UserServices.Observation
{
    using CaldaVex.Core.FrontEnd.UserServices.Observation.Policies;

    /// <summary>
    /// Contract of <see cref="ObservationPoliciesManager"/>, as its callers use it.
    /// </summary>
    internal interface IObservationPoliciesManager
    {
        /// <summary>
        /// The policy to use when listening to model changes.
        /// </summary>
        IDeltaChangePolicy DeltaChangePolicy { get; }

        /// <summary>
        /// The policy to use when receiving events.
        /// </summary>
        IEventPolicy EventPolicy { get; }

        /// <summary>
        /// The policy to use when receiving a failed response.
        /// </summary>
        IFailedResponsePolicy FailedResponsePolicy { get; }

        /// <summary>
        /// The policy to use when handling of requests.
        /// </summary>
        IRequestPolicy RequestPolicy { get; }

        /// <summary>
        /// The policy to use when receiving successful responses.
        /// </summary>
        ISuccessfulResponsePolicy SuccessfulResponsePolicy { get; }

        /// <summary>
        /// The public activation always runs the active policy's transition step.
        /// </summary>
        void Activate();

        /// <summary>
        /// Each call builds a fresh inactive policy set from the factory rather than reusing an
        /// earlier one.
        /// </summary>
        void Deactivate();

        /// <summary>
        /// Pause.
        /// </summary>
        void Pause();
    }
}

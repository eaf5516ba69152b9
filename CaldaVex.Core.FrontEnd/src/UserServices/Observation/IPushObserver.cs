namespace CaldaVex.Core.FrontEnd.UserServices.Observation
{
    using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;

    /// <summary>
    /// Observes a session while it has no persistent connection; its updates then go out as push
    /// responses.
    /// </summary>
    internal interface IPushObserver
    {
        /// <summary>
        /// Gets the generator of the push responses.
        /// </summary>
        IPushResponseGenerator PushResponseGenerator { get; }

        /// <summary>
        /// Gets the manager that sends the push responses.
        /// </summary>
        IPushResponseManager PushResponseManager { get; }
    }
}

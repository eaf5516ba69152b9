/*
 * Creates an observation policy for each of three session modes: active, inactive and paused.
 */
using CaldaVex.Core.FrontEnd.UserServices.Observation.Policies;

namespace CaldaVex.Core.FrontEnd.UserServices.Session
{
    internal interface IObservationPolicyFactory
    {
        ObservationPolicy CreateActiveObservationPolicy();
        ObservationPolicy CreateInactiveObservationPolicy();
        ObservationPolicy CreatePausedObservationPolicy();
    }
}

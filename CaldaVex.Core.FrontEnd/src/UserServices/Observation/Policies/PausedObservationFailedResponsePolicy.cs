using System.Diagnostics.CodeAnalysis;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Policies
{
    /// <summary>
    /// Defines a <see cref="IFailedResponsePolicy"/> in which failed responses are kept synchronized in
    /// the context that observation is in a "paused" state and consider user inactively.
    /// </summary>
    internal sealed class PausedObservationFailedResponsePolicy : BaseFailedResponsePolicy
    {
        /// <summary>
        /// Failed responses while paused get only the base policy's handling.
        /// </summary>
        public PausedObservationFailedResponsePolicy(ISessionModel sessionModel, ISessionDelta sessionDelta)
            : base(sessionModel, sessionDelta)
        {
        }
    }
}

/*
 * Base transition strategy that keeps the session model and the persistent response manager and
 * generator for derived strategies; Transition does nothing unless overridden, and
 * SendPersistentResponses passes a sequence to the manager one response at a time.
 */
using System.Collections.Generic;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;
using CaldaVex.Core.FrontEnd.UserServices.Session;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Policies
{
    internal abstract class BaseActivePolicyTransitionStrategy : IPolicyTransitionStrategy
    {
        protected BaseActivePolicyTransitionStrategy(ISessionModel sessionModel, IPersistentResponseManager responseManager,
            IPersistentResponseGenerator responseGenerator)
        {
            SessionModel = sessionModel;
            ResponseManager = responseManager;
            ResponseGenerator = responseGenerator;
        }

        protected ISessionModel SessionModel { get; }
        protected IPersistentResponseManager ResponseManager { get; }
        protected IPersistentResponseGenerator ResponseGenerator { get; }

        /// <summary>
        /// Default is a no-op, so derived strategies override it only when a transition has work to
        /// do.
        /// </summary>
        public virtual void Transition()
        {
        }

        /// <summary>
        /// Sends responses in enumeration order, so an empty sequence sends nothing. Unlike
        /// BaseEventPolicy.EnqueueResponses, null is not guarded here, so a null sequence throws.
        /// </summary>
        protected void SendPersistentResponses(IEnumerable<IPersistentResponse> responses)
        {
            foreach (IPersistentResponse response in responses)
            {
                ResponseManager.SendPersistentResponse(response);
            }
        }
    }
}

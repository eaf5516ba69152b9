/*
 * Watches the responses sent by the persistent response manager and hands five specific response
 * types to the successful-response policy. Any other response, including a null one, matches no
 * case and is ignored. The subscription lasts from construction until Dispose.
 */
using System;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation
{
    internal sealed class SuccessfulResponseHandler : IDisposable
    {
        private readonly IPersistentResponseManager _responseManager;
        private readonly IObservationPoliciesManager _observationPoliciesManager;

        /// <summary>
        /// There are no null checks. A null response manager throws NullReferenceException at the
        /// subscription below, while a null policies manager only fails when a matching response is
        /// sent.
        /// </summary>
        public SuccessfulResponseHandler(IPersistentResponseManager responseManager, IObservationPoliciesManager observationPoliciesManager)
        {
            _responseManager = responseManager;
            _observationPoliciesManager = observationPoliciesManager;

            _responseManager.PersistentResponseSent += OnPersistentResponseSent;
        }

        public void Dispose()
        {
            _responseManager.PersistentResponseSent -= OnPersistentResponseSent;
        }

        private void OnPersistentResponseSent(object sender, PersistentResponseEventArgs persistentResponseEventArgs)
        {
            // Cases are tried top to bottom and the first matching type wins. Each case calls the
            // Handle overload for that response's pattern type, and SuccessfulResponsePolicy is
            // read afresh on each event.
            switch (persistentResponseEventArgs.Response)
            {
                case PrivateChatStateUpdateResponse privateChatStateUpdateResponse:
                    _observationPoliciesManager.SuccessfulResponsePolicy.Handle(privateChatStateUpdateResponse);
                    break;
                case GroupsUpdatesResponse groupsUpdatesResponse:
                    _observationPoliciesManager.SuccessfulResponsePolicy.Handle(groupsUpdatesResponse);
                    break;
                case MultipartyChatsUpdateResponse multipartyChatsUpdateResponse:
                    _observationPoliciesManager.SuccessfulResponsePolicy.Handle(multipartyChatsUpdateResponse);
                    break;
                case MultipartyChatParticipantsUpdateResponse multipartyChatParticipantsUpdateResponse:
                    _observationPoliciesManager.SuccessfulResponsePolicy.Handle(multipartyChatParticipantsUpdateResponse);
                    break;
                case CallUpdatedResponse callUpdatedResponse:
                    _observationPoliciesManager.SuccessfulResponsePolicy.Handle(callUpdatedResponse);
                    break;
            }
        }
    }
}

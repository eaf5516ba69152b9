using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Scheduling.Tasks;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Model;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Policies
{
    /// <summary>
    /// The delta change policy of a session without a persistent connection: a changed private or
    /// multiparty chat state goes to the device as push responses, and a changed conversation unread
    /// count schedules the unread notifications task. Other changes stay in the delta until the
    /// client reconnects.
    /// </summary>
    internal sealed class InactiveDeltaChangePolicy : BaseDeltaChangePolicy
    {
        private readonly IPushResponseGenerator pushResponseGenerator;
        private readonly IPushResponseManager pushResponseManager;
        private readonly ISessionModel sessionModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="InactiveDeltaChangePolicy"/> class.
        /// </summary>
        /// <param name="unreadNotificationsScheduler">The timer that runs the unread notifications task.</param>
        /// <param name="pushResponseGenerator">The generator of the push responses.</param>
        /// <param name="pushResponseManager">The manager that sends the push responses.</param>
        /// <param name="sessionModel">The session model.</param>
        public InactiveDeltaChangePolicy(
            IScheduledTaskTimer unreadNotificationsScheduler,
            IPushResponseGenerator pushResponseGenerator,
            IPushResponseManager pushResponseManager,
            ISessionModel sessionModel)
            : base(unreadNotificationsScheduler)
        {
            AssertionHelper.NotNull(pushResponseGenerator, "pushResponseGenerator");
            AssertionHelper.NotNull(pushResponseManager, "pushResponseManager");
            AssertionHelper.NotNull(sessionModel, "sessionModel");

            this.pushResponseGenerator = pushResponseGenerator;
            this.pushResponseManager = pushResponseManager;
            this.sessionModel = sessionModel;
        }

        /// <summary>
        /// Pushes the new state of a private chat.
        /// </summary>
        public override void HandlePrivateChatStateDeltaChange(string chatId)
        {
            SendPushResponses(pushResponseGenerator.FlushPrivateChatStateUpdateResponses(chatId));
        }

        /// <summary>
        /// Pushes the new state of a multiparty chat.
        /// </summary>
        public override void HandleMultipartyDeltaChange(string multipartyChatId)
        {
            SendPushResponses(pushResponseGenerator.FlushMultipartyChatStateUpdateResponses(multipartyChatId));
        }

        /// <summary>
        /// Each bundle is sent with its own options, in the order the sequence yields them.
        /// </summary>
        private void SendPushResponses(IEnumerable<PushResponseBundle> responses)
        {
            foreach (var response in responses)
            {
                pushResponseManager.SendPushResponse(response.Response, response.Options);
            }
        }
    }
}

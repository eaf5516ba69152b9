/*
 * Carries one SDP answer for a call, keyed by the user-services call ID rather than the
 * connector's ID. CallModel creates these when it re-raises a connector answer event.
 */
using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Calls
{
    #region Class CallAnswerReceivedEventArgs

    internal sealed class CallAnswerReceivedEventArgs : EventArgs
    {
        #region - Constructors -

        /// <summary>
        /// Both values must be non-empty, so an empty answer never reaches subscribers.
        /// </summary>
        public CallAnswerReceivedEventArgs(string callId, string answer)
        {
            AssertionHelper.NotNullOrEmpty(callId, nameof(callId));
            AssertionHelper.NotNullOrEmpty(answer, nameof(answer));

            CallId = callId;
            Answer = answer;
        }

        #endregion

        #region - Properties -

        public string CallId { get; }

        public string Answer { get; }

        #endregion
    }

    #endregion
}

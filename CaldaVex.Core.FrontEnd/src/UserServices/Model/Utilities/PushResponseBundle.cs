/*
 * Pairs a push response with its notification options in one object whose properties are set only
 * by the constructor, so both travel together as a single value.
 */
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Connection;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

namespace CaldaVex.Core.FrontEnd.UserServices.Model
{
    internal sealed class PushResponseBundle
    {
        /// <summary>
        /// Only the response must be present; Options may be null.
        /// </summary>
        public PushResponseBundle(IPushResponse response, IPushNotificationOptions options)
        {
            AssertionHelper.NotNull(response, nameof(response));            

            Response = response;
            // Options is stored as given without a check, so code reading Options must handle
            // null.
            Options = options;
        }

        public IPushResponse Response { get; }

        public IPushNotificationOptions Options { get; }
    }
}

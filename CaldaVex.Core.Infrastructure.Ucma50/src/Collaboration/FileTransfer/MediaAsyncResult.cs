/*
 * Fixes the exception type of MediaAsyncResult<TEx> to Exception, so any exception can be recorded
 * as the failure. Each constructor passes its arguments unchanged to the matching generic
 * constructor, which keeps the same defaults for an omitted owner, operation id and
 * callback-thread choice.
 */
using System;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.FileTransfer
{
    internal class MediaAsyncResult : MediaAsyncResult<Exception>
    {
        public MediaAsyncResult(AsyncCallback userCallback, Object state, bool callbackUsesWorkerThread, Object owner)
       : base(userCallback, state, callbackUsesWorkerThread, owner)
        {
        }

        public MediaAsyncResult(AsyncCallback userCallback, Object state, bool callbackUsesWorkerThread)
       : base(userCallback, state, callbackUsesWorkerThread)
        {
        }

        public MediaAsyncResult(AsyncCallback userCallback, Object state)
       : base(userCallback, state)
        {
        }

        public MediaAsyncResult(AsyncCallback userCallback, Object state, bool callbackUsesWorkerThread, Object owner, string operationId)
       : base(userCallback, state, callbackUsesWorkerThread, owner, operationId)
        {
        }
    }

}

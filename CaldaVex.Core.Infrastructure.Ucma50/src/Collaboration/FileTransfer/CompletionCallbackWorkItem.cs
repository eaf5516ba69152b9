/*
 * Defers an async completion: processing the work item calls the stored callback with the stored
 * media async result, so the callback runs on whichever thread processes the item.
 */
using System;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.FileTransfer
{
    internal class CompletionCallbackWorkItem : IWorkitem
    {
        private readonly MediaAsyncResultBase m_mediaAsyncResult;
        private readonly AsyncCallback m_asyncCallback;

        public CompletionCallbackWorkItem(MediaAsyncResultBase asyncResult, AsyncCallback asyncCallback)
        {
            m_mediaAsyncResult = asyncResult;
            m_asyncCallback = asyncCallback;
        }

        void IWorkitem.Process()
        {
            m_asyncCallback(m_mediaAsyncResult);
        }
    }
}

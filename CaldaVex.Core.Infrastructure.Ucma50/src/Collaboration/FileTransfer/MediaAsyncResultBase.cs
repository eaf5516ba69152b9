/*
 * Forms the common base for media IAsyncResult objects. Subclasses supply state, completion and
 * waiting, while this class keeps the owning object and an operation id and guards End-method
 * calls. CheckOwner rejects a result presented to any object other than its owner. It also uses a
 * one-time flag so that a second End call on the same result throws InvalidOperationException.
 */
using System;
using System.Threading;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.FileTransfer
{
    using System;

    internal abstract class MediaAsyncResultBase : IAsyncResult
    {
        private int m_isEndMethodCalled;
        private readonly object m_owner;
        private readonly string m_operationId;
        public abstract object AsyncState { get; }
        public abstract bool IsCompleted { get; }
        public abstract bool CompletedSynchronously { get; }
        public abstract System.Threading.WaitHandle AsyncWaitHandle { get; }
        public abstract void ThrowIfFailed();
        public abstract void WaitForCompletion();
        public Object Owner
        {
            get { return m_owner; }
        }

        public string OperationId
        {
            get { return m_operationId; }
        }

        protected MediaAsyncResultBase(Object owner, string operationId)
        {
            this.m_owner = owner;
            this.m_operationId = operationId;
        }

        public void CheckOwner(Object caller, string argumentName)
        {
            if (Owner != caller)
            {
                throw new ArgumentException("AVMediaResources.InvalidAsyncResultObject", argumentName);
            }
            // The flag goes from 0 to 1 on the first passing call only; the owner check runs
            // first, so a call with the wrong owner does not consume it.
            if (Interlocked.CompareExchange(ref m_isEndMethodCalled, 1, 0) != 0)
            {
                throw new InvalidOperationException("AVMediaResources.NoAsyncOperationRunning");
            }
        }

        /// <summary>
        /// Performs exactly the checks of CheckOwner and nothing more.
        /// </summary>
        public void CheckAndResetOwner(Object caller, string argumentName)
        {
            CheckOwner(caller, argumentName);
        }
    }
}

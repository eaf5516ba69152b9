namespace CaldaVex.Core.Ucma.Session
{
    using System;
    using System.Threading.Tasks;
    using Common.Concurrency.Tap;
    using Common.Runtime;
    using Wrappers.Collaboration.PersistentChat;
    using Wrappers.Signaling;

    /// <summary>
    /// Asynchronous operation which establishes a group chat endpoint on the Skype for Business look up server.
    /// </summary>
    internal sealed class EstablishGroupChatEndpointAsyncOperation : AbstractTimeoutableAsyncOperation<object>
    {
        private readonly IWrappedGroupChatEndpoint groupChatEndpoint;

        public EstablishGroupChatEndpointAsyncOperation(TimeSpan processTimeout, IWrappedGroupChatEndpoint groupChatEndpoint)
            : base(processTimeout)
        {
            AssertionHelper.NotNull(groupChatEndpoint, nameof(groupChatEndpoint));

            this.groupChatEndpoint = groupChatEndpoint;
        }

        /// <summary>
        /// C# compiler does not allow compiling code with this method using async/await pattern on void type and no
        /// awaiting which is a code analysis warning, see:
        /// https://blogs.msdn.microsoft.com/ericlippert/2010/10/28/asyncawait-and-unobserved-exceptions/
        /// </summary>
        protected override async void DoProcess()
        {
            // The method is async void, so an exception not caught here would not reach the
            // caller. Every expected failure must be sent through CompleteWithException instead.
            try
            {
                await groupChatEndpoint.EstablishAsync();

                // The operation has no result value, so null marks success.
                CompleteWithResult(null);
            }
            catch (TaskCanceledException e)
            {
                // A cancelled establish is reported as a failure of this operation and is not
                // treated as a timeout.
                CompleteWithException(e);
            }
            catch (InvalidOperationException e)
            {
                CompleteWithException(e);
            }
            catch (WrappedChatServerConnectionException e)
            {
                CompleteWithException(e);
            }
            catch (WrappedCommandFailedException e)
            {
                CompleteWithException(e);
            }
            catch (WrappedFailureResponseException e)
            {
                CompleteWithException(e);
            }
            catch (WrappedRealTimeException e)
            {
                CompleteWithException(e);
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Threading;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.Calls;
using Xunit;

namespace CaldaVex.Core.Tests.FrontEnd
{
    /// <summary>
    /// A call whose connector operation the connector cancels ends with a call error; nothing escapes
    /// the model's fire-and-forget operations.
    /// </summary>
    public class CallModelTests
    {
        private readonly List<string> log = new List<string>();
        private readonly Dictionary<string, Func<object[], object>> handlers = new Dictionary<string, Func<object[], object>>();

        private CallModel CreateCall() =>
            new CallModel("call-1", "sip:bob@example.test", "connector-call-1", "connector-chat-1", ChatType.Private, AutoDouble.Create<IConnector>(log, handlers));

        [Theory]
        [InlineData("RenegotiateCallAsync")]
        [InlineData("SendCallAnswerAsync")]
        public void ACanceledOperationEndsTheCall(string operation)
        {
            handlers[operation] = args => throw new OperationCanceledException();
            var call = CreateCall();
            call.StartCall("offer");
            var context = new RecordingSynchronizationContext();
            var previousContext = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(context);
            try
            {
                if (operation == "RenegotiateCallAsync")
                {
                    call.RenegotiateCall("offer");
                }
                else
                {
                    call.SendAnswer("answer");
                }
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previousContext);
            }

            Assert.Empty(context.Escaped);
            Assert.Equal(CallModelState.Terminated, call.State);
        }

        /// <summary>
        /// Runs posted work at once and keeps what it throws, such as an exception that escapes an
        /// async void method, which would otherwise end the process.
        /// </summary>
        private sealed class RecordingSynchronizationContext : SynchronizationContext
        {
            public List<Exception> Escaped { get; } = new List<Exception>();

            public override void Post(SendOrPostCallback d, object state)
            {
                try
                {
                    d(state);
                }
                catch (Exception e)
                {
                    Escaped.Add(e);
                }
            }
        }
    }
}

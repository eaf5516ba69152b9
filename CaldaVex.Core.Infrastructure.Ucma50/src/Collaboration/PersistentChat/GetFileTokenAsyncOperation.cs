using System;
using System.Reflection;
using Microsoft.Rtc.Chat.Endpoint.Messaging.ChatServices;
using Microsoft.Rtc.Collaboration.PersistentChat;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.PersistentChat
{
    /// <summary>
    /// This class provides an asynchronous operation that can be used to get a file token for posting  a file to a chat room.
    /// </summary>
    internal sealed class GetFileTokenAsyncOperation : AbstractAsyncOperation<WrappedGetFileTokenReply>
    {
        private readonly Uri chatRoomUri;
        private readonly string fileName;
        private readonly WrappedGetFileTokenCommandType type;
        private readonly PersistentChatEndpoint endpoint;

        /// <summary>
        /// Initializes a new instance of the <see cref="GetFileTokenAsyncOperation"/> class.
        /// </summary>
        /// <param name="chatRoomUri">
        /// The chat room URI.
        /// </param>
        /// <param name="fileName">
        /// Name of the file.
        /// </param>
        /// <param name="type">
        /// The type.
        /// </param>
        /// <param name="endpoint">
        /// The Rich Persistent Chat endpoint.
        /// </param>
        public GetFileTokenAsyncOperation(
            Uri chatRoomUri,
            string fileName,
            WrappedGetFileTokenCommandType type,
            PersistentChatEndpoint endpoint)
        {
            AssertionHelper.NotNull(chatRoomUri, "chatRoomUri");
            AssertionHelper.NotNull(fileName, "fileName");
            AssertionHelper.NotNull(endpoint, "endpoint");

            this.chatRoomUri = chatRoomUri;
            this.fileName = fileName;
            this.type = type;
            this.endpoint = endpoint;
        }

        /// <summary>
        /// Should never be called by consumers directly use the Execute method instead.
        /// </summary>
        protected override void DoProcess()
        {
            try
            {
                // Create the GetFileToken command and send it through the endpoint.
                var getFileTokenCommandType = type == WrappedGetFileTokenCommandType.Download
                    ? GetFileTokenCommand.Types.Read
                    : GetFileTokenCommand.Types.Write;

                GetFileTokenCommand getFileTokenCommand = new GetFileTokenCommand(chatRoomUri, fileName, getFileTokenCommandType);
                // The endpoint exposes no public way to send a GetFileTokenCommand, so the
                // non-public Router property is read by reflection; if the SDK renames or removes
                // it, GetProperty returns null and the call below throws into the general catch.
                var getRouterProperty = typeof(PersistentChatEndpoint).GetProperty("Router", BindingFlags.Instance | BindingFlags.NonPublic);
                var router = getRouterProperty.GetValue(endpoint, null);
                // BeginCommand is looked up on the runtime type of the router and invoked with
                // callback, state and command in that order; the argument array must match that
                // signature exactly or Invoke fails.
                var routerBeginCommand = router.GetType().GetMethod("BeginCommand", BindingFlags.Instance | BindingFlags.NonPublic);
                routerBeginCommand.Invoke(router, new object[] { new AsyncCallback(HandleCommandCompleted), null, getFileTokenCommand });
            }
            catch (TargetInvocationException targetInvocationException)
            {
                CompleteWithException(targetInvocationException.InnerException);
            }
            catch (Exception exception)
            {
                CompleteWithException(exception);
            }
        }

        private void HandleCommandCompleted(IAsyncResult result)
        {
            try
            {
                // EndInvoke is found on the runtime type of the async result with no parameters;
                // it rethrows any failure of the command, which arrives here wrapped by
                // reflection.
                var endInvokeMethod = result.GetType().GetMethod("EndInvoke", new Type[] { });
                GetFileTokenReply getFileTokenReply = (GetFileTokenReply)endInvokeMethod.Invoke(result, new object[] { });
                // Only the token and the file store URI are carried over to the wrapper reply.
                CompleteWithResult(new WrappedGetFileTokenReply(getFileTokenReply.Token, getFileTokenReply.FileStoreUri));
            }
            catch (TargetInvocationException targetInvocationException)
            {
                CompleteWithException(targetInvocationException.InnerException);
            }
            catch (Exception exception)
            {
                CompleteWithException(exception);
            }
        }
    }
}

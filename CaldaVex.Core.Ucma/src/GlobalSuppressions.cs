using System.Diagnostics.CodeAnalysis;
#region group messaging v5 in UCMA

#region background file sender

#region file transfer client

[assembly: SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]

#region file transfer async operations

[assembly: SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Scope = "member", Target = "CaldaVex.Core.Ucma.GroupMessaging.FileTransfer.UploadFileAsyncOperation.#Execute()", Justification = "The standard behavior here is to catch all exceptions.")]
[assembly: SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Scope = "member", Target = "CaldaVex.Core.Ucma.GroupMessaging.FileTransfer.DownloadFileAsyncOperation.#Stream(UCMA.SPL.Chat.ChatSession,System.Uri,System.String,System.String)", Justification = "The standard behavior here is to catch all exceptions.")]

#endregion

#region group chat conversation controller

[assembly: SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Scope = "member", Target = "CaldaVex.Core.Ucma.GroupMessaging.GroupChatConversationController.#fileTransferClient")]
[assembly: SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Scope = "member", Target = "CaldaVex.Core.Ucma.GroupMessaging.GroupChatConversationController.#ProcessGroupChatEvent(UCMA.SPL.Chat.ChatSessionEventArgs)", Justification = "A catch-all exception handler is required to ensure application resilience")]
[assembly: SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Scope = "member", Target = "CaldaVex.Core.Ucma.GroupMessaging.GroupChatConversationController.#ProcessConversationParticipantEvent(UCMA.Inbound.RTCObjectInboundRequestReceivedEventArgs`1<System.Object>)", Justification = "OK to catch general exceptions in this context.")]

#endregion

#endregion

#endregion

[assembly: SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Scope = "member", Target = "CaldaVex.Core.Ucma.UcmaContext.#applicationEndpoint", Justification = "The correct behavior is to try to previously established contexts and platforms if an exception is thrown.")]

#endregion

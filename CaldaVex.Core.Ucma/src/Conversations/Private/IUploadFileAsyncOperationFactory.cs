/*
 * Declares a factory that builds an upload operation from a local endpoint, a conversation state
 * provider, a scoped file stream, its name and size.
 */
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;

namespace CaldaVex.Core.Ucma.Conversations.Private
{
	internal interface IUploadFileAsyncOperationFactory
	{
		/// <summary>
		/// The operation's result is typed only as object, and the file size is passed separately
		/// from the stream.
		/// </summary>
		IAsyncOperation<object> Create(
			IWrappedLocalEndpoint localEndpoint,
			IPrivateConversationAggregateStateProvider privateConversationAggregateStateProvider,
			ScopedStream fileStream,
			string fileName,
			long fileSize);
	}
}

using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat.WebService;

namespace CaldaVex.Core.Ucma.GroupMessaging.FileTransfer
{
	/// <summary>
	/// Interface for a factory that can create file service clients
	/// </summary>
	internal interface IFileServiceClientFactory
	{
		/// <summary>
		/// Create a new file service client
		/// </summary>
		/// <returns>The file service client</returns>
		IWrappedFileServiceClient CreateFileService();
	}
}

/*
 * Delegate type for callbacks that receive a MediaSessionCallbackArgs.
 */
namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.FileTransfer
{
    internal delegate void MediaSessionCallbackType(MediaSessionCallbackArgs callbackArgs);
}

/*
 * Which push message metadata to produce: none, the chat name, or a message snippet.
 */
namespace CaldaVex.Core.FrontEnd.Mobile
{
    public enum PushMessageMetadataGenerationMode
    {
        None,
        ChatName,
        MessageSnippet
    }
}

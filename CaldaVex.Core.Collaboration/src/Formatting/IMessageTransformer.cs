/*
 * Maps a whole message to another message, not just its content.
 */
namespace CaldaVex.Core.Collaboration.Formatting
{
    public interface IMessageTransformer
    {
        Model.Messages.IMessage Transform (Model.Messages.IMessage message);
    }
}

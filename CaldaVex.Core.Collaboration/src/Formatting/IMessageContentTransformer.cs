/*
 * Maps one message content value to another message content value.
 */
namespace CaldaVex.Core.Collaboration.Formatting
{
    public interface IMessageContentTransformer
    {
        Model.Messages.IMessageContent Transform (Model.Messages.IMessageContent content);
    }
}

/*
 * Hands out a builder that collects message parts into a message.
 */
namespace CaldaVex.Core.Collaboration.Formatting
{
    public interface IMessageBuilderFactory<in TMessagePart, out TMessage>
    {
        IMessageBuilder<TMessagePart, TMessage> GetBuilder();
    }
}

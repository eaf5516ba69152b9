/*
 * Collects message parts through Add and exposes the built message as Result.
 */
namespace CaldaVex.Core.Collaboration.Formatting
{
    public interface IMessageBuilder<in TMessagePart, out TMessage> : IMessagePartAccumulator<TMessagePart>
    {
        TMessage Result { get; }
    }
}

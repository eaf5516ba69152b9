/*
 * Collects message parts, and Add returns an accumulator so that calls can be chained.
 */
namespace CaldaVex.Core.Collaboration.Formatting
{
    public interface IMessagePartAccumulator<in TMessagePart>
    {
        IMessagePartAccumulator<TMessagePart> Add (TMessagePart messagePart);
    }
}

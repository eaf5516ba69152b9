/*
 * Converts parts of one type into another, and writes results into a supplied accumulator, so one
 * input can add several parts.
 */
namespace CaldaVex.Core.Collaboration.Formatting
{
    public interface IMessagePartConverter<in TInMessagePart, out TOutMessagePart>
    {
        bool CanConvert(TInMessagePart messagePart);

        void Convert(TInMessagePart messagePart, IMessagePartAccumulator<TOutMessagePart> messagePartAccumulator);
    }
}

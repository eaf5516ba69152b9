/*
 * Converts a message of one type into a message of another type.
 */
namespace CaldaVex.Core.Collaboration.Formatting
{
    public interface IMessageFormatter<in TMessageIn, out TMessageOut>
    {
        TMessageOut Format(TMessageIn message);
    }
}

/*
 * Declares sources of successive long sequence and ordering IDs.
 */
namespace CaldaVex.Core.Ucma
{
    internal interface IMessageSequenceIdProvider
    {
        long GetNextSequenceId();
    }

    internal interface IOrderingIdProvider
    {
        long GetNextOrderingId();
    }
}

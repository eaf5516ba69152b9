/*
 * Marks whether the initial offer was incoming or outgoing.
 */
namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.FileTransfer
{
    internal enum InitialOfferDirection
    {
        Incoming,
        Outgoing,
    }
}

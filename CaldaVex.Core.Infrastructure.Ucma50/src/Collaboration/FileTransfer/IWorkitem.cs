/*
 * Declares a contract for a unit of work, run by calling Process.
 */
namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.FileTransfer
{
    internal interface IWorkitem
    {
        void Process();
    }
}

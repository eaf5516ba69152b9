namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.FileTransfer
{
    /// <summary>
    /// Completion states of a <see cref="MediaAsyncResult{TEx}"/>, kept as an int so that they can be switched
    /// with Interlocked; a new result starts at Pending (zero).
    /// </summary>
    internal enum AsyncResultState
    {
        Pending = 0,
        Completing,
        Completed
    }
}

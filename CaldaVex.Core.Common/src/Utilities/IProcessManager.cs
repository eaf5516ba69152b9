namespace CaldaVex.Core.Common.Utilities
{
    /// <summary>
    /// Starts processes.
    /// </summary>
    public interface IProcessManager
    {
        /// <summary>
        /// Starts a process, or opens a document or link with the program that is registered for it.
        /// </summary>
        /// <param name="fileName">The program, document or link.</param>
        /// <exception cref="ProcessException">Thrown when the process cannot be started.</exception>
        void Start(string fileName);

        /// <summary>
        /// Starts a process with arguments.
        /// </summary>
        /// <param name="fileName">The program.</param>
        /// <param name="arguments">The command line arguments.</param>
        /// <exception cref="ProcessException">Thrown when the process cannot be started.</exception>
        void Start(string fileName, string arguments);
    }
}

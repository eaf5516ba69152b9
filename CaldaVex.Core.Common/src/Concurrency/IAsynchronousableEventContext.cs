using System.Threading.Tasks;

namespace CaldaVex.Core.Common.Concurrency
{
    /// <summary>
    /// Handed to the handlers of an event so that a handler can make the raiser wait for its asynchronous work.
    /// </summary>
    public interface IAsynchronousableEventContext
    {
        /// <summary>
        /// Registers a task the raiser must wait for before it goes on.
        /// </summary>
        /// <param name="task">The task to wait for.</param>
        void WaitFor(Task<object> task);
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    /// <summary>
    /// This class represents a model for a trash can for conversation archivers to be binned while they
    /// are still flushing messages to the archiving server.
    /// </summary>
    internal class ConversationArchiverTrashCan : IConversationArchiverTrashCan
    {
        /// <summary> The archiver flushing tasks. </summary>
        private readonly Dictionary<string, IList<Task>> archiverFlushingTasks;
        /// <summary> The state lock. </summary>
        private readonly object stateLock = new object();

        /// <summary>
        /// Creates a new instance of the class.
        /// </summary>
        public ConversationArchiverTrashCan()
        {
            // A remote user can have several archivers flushing at once, so each key holds a list
            // of tasks.
            archiverFlushingTasks = new Dictionary<string, IList<Task>>();
        }

        /// <summary>
        /// Bins the provided archiver and usually flushes its contents prior to disposing it.
        /// </summary>
        /// <param name="remoteUserId">The remote user id.</param>
        /// <param name="archiver">The archiver to bin.</param>
        public async void BinArchiver(string remoteUserId, IConversationArchiver archiver)
        {
            AssertionHelper.NotNullOrEmpty(remoteUserId, nameof(remoteUserId));
            AssertionHelper.NotNull(archiver, nameof(archiver));

            Logger.Verbose("Binning private conversation archiver for user '{0}'.", remoteUserId);
            // The flush is started before the lock is taken, so a slow flush never holds up other
            // callers.
            var flushingArchiveTask = archiver.FlushAsync();

            // The task is registered before it is awaited, so EmptyAsync called right after
            // binning already sees it.
            lock (stateLock)
            {
                if (archiverFlushingTasks.ContainsKey(remoteUserId))
                {
                    archiverFlushingTasks[remoteUserId].Add(flushingArchiveTask);
                }
                else
                {
                    archiverFlushingTasks.Add(remoteUserId, new List<Task>() { flushingArchiveTask });
                }
            }

            // The archiver is disposed only once its flush has finished; disposing earlier could
            // drop pending messages.
            try
            {
                await flushingArchiveTask;
            }
            catch (Exception ex)
            {
                Logger.Verbose("Flushing private conversation archiver failed for user '{0}'. See the exception for details.", ex, remoteUserId);
            }
            archiver.Dispose();

            lock (stateLock)
            {
                // The key is still present here because only this method removes it, and only once
                // its list becomes empty.
                var trackedFlushingTasks = archiverFlushingTasks[remoteUserId];
                trackedFlushingTasks.Remove(flushingArchiveTask);
                if (trackedFlushingTasks.Any())
                {
                    return;
                }

                // Remove the tracking locker for private conversations with no more pending tasks for the
                // remote user.
                archiverFlushingTasks.Remove(remoteUserId);
            }
        }

        /// <summary>
        /// Empty all archivers and their pending messages to flush, optionally by the specified conversation id.
        /// </summary>
        /// <param name="remoteUserId">The remote user id.</param>
        public Task EmptyAsync(string remoteUserId)
        {
            // Callers wait on this before reading stored history, so messages from a binned
            // archiver are stored first.
            AssertionHelper.NotNullOrEmpty(remoteUserId, nameof(remoteUserId));

            Logger.Verbose("Emptying private conversation archiver for user '{0}'.", remoteUserId);
            lock (stateLock)
            {
                // Task.WhenAll is given the live list; tasks added after this point are not
                // awaited.
                if (archiverFlushingTasks.TryGetValue(remoteUserId, out var tasks))
                {
                    // Return a single task that will await all flushing tasks fpr the specified conversation
                    return Task.WhenAll(tasks);
                }
            }

            // Return a consumable task that is already completed if the conversation does not exist
            return Task.CompletedTask;
        }

        /// <summary>
        /// Empties all archivers and their pending messages to flush for all private conversations.
        /// </summary>
        public Task EmptyAllAsync()
        {
            // The counting and collection happen under the lock, so an entry cannot be removed
            // while its tasks are copied.
            lock (stateLock)
            {
                Logger.Verbose(
                    "Emptying all archivers in trash can for '{0}' private conversations.", archiverFlushingTasks.Count);
                if (!archiverFlushingTasks.Any())
                {
                    return Task.CompletedTask;
                }

                // Wait for all archivers to be flushed before disposing each of them
                var tasks = new List<Task>();
                // Tasks from every remote user are combined into one list so that a single task
                // completes only when all of them finish.
                foreach (var entry in archiverFlushingTasks.Values)
                {
                    tasks.AddRange(entry);
                }

                return Task.WhenAll(tasks);
            }
        }
    }
}

/*
 * Holds subscription events in an in-memory list guarded by a reader-writer lock. Each event gets
 * a rising ID as it is added, and EventAdded listeners are told afterwards. Readers get a filtered
 * snapshot, so they can keep iterating after the lock is released while writers continue. Once the
 * queue is disposed, the lock throws ObjectDisposedException; both public methods catch it, so
 * late callers see a no-op or an empty result. Entries leave the list only through RemoveWhere,
 * which subclasses use for pruning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Runtime;


namespace CaldaVex.Core.FrontEnd.Agent
{
	internal class BufferedEventQueue : IBufferedEventQueue, IDisposable
	{
		private readonly List<BaseSubscriptionEvent> events = new List<BaseSubscriptionEvent>();
		private readonly ReaderWriterLockSlim queueLock = new ReaderWriterLockSlim();
		private readonly DisposalFlag disposalFlag = new DisposalFlag("Buffered Event Queue");


		private long lastEventId;


		#region **IBufferedEventQueue Implementation**

		public event EventHandler EventAdded;

		public virtual void SafeAdd(BaseSubscriptionEvent @event)
		{
			AssertionHelper.NotNull(@event, "event");

			try
			{
				queueLock.EnterWriteLock();
				try
				{
					// The ID is taken under the write lock, so events enter the list in ID order and
					// a reader never sees an ID before a lower one that is still to come.
					@event.EventId = GetNewEventId();
					events.Add(@event);
				}
				finally
				{
					queueLock.ExitWriteLock();
				}

				// Copies the delegate atomically into a local, so an unsubscribe racing with this
				// call cannot leave a null to invoke; the handler runs outside the lock.
				EventHandler eventAdded = Interlocked.CompareExchange(ref EventAdded, null, null);
				if (eventAdded != null)
				{
					eventAdded(this, new EventArgs());
				}
			}
			catch (ObjectDisposedException)
			{
				// Do nothing.
			}
		}

		public IEnumerable<BaseSubscriptionEvent> SafeGetAll(IEventFilter eventFilter)
		{
			AssertionHelper.NotNull(eventFilter, "eventFilter");

			try
			{
				queueLock.EnterReadLock();
				try
				{
					// ToList builds the matches while the read lock is held; returning the lazy
					// Where would run the filter after the lock is released.
					return events.Where(eventFilter.Check).ToList();
				}
				finally
				{
					queueLock.ExitReadLock();
				}
			}
			catch (ObjectDisposedException)
			{
				return Enumerable.Empty<BaseSubscriptionEvent>();
			}
		}

		#endregion

		#region **IDisposable Implementation**

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			// TrySet succeeds only once, so repeated Dispose calls return here without disposing
			// the lock twice.
			if (!disposalFlag.TrySet())
			{
				return;
			}

			if (!disposing)
			{
				return;
			}

			// Dispose of our lock.
			queueLock.Dispose();
		}

		#endregion

		protected void RemoveWhere(Predicate<BaseSubscriptionEvent> predicate)
		{
			queueLock.EnterWriteLock();
			try
			{
				events.RemoveAll(predicate);
			}
			finally
			{
				queueLock.ExitWriteLock();
			}
		}

		private long GetNewEventId()
		{
			return Interlocked.Increment(ref lastEventId);
		}
	}
}

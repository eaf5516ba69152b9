/*
 * Contract for a disposable event buffer that announces additions and returns the events passing a
 * filter.
 */
using System;
using System.Collections.Generic;


namespace CaldaVex.Core.FrontEnd.Agent
{
	internal interface IBufferedEventQueue : IDisposable
	{
		event EventHandler EventAdded;


		void SafeAdd(BaseSubscriptionEvent @event);

		IEnumerable<BaseSubscriptionEvent> SafeGetAll(IEventFilter eventFilter);
	}
}

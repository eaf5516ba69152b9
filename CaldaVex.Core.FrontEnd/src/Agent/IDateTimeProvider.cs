/*
 * Abstracts reading the current time so it can be replaced, as in the time-limited event queue.
 */
using System;


namespace CaldaVex.Core.FrontEnd.Agent
{
	public interface IDateTimeProvider
	{
		DateTime DateTime { get; }
	}
}

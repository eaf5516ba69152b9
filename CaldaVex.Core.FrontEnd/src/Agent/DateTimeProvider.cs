/*
 * Exposes the current local time through IDateTimeProvider.
 */
using System;


namespace CaldaVex.Core.FrontEnd.Agent
{
	public sealed class DateTimeProvider : IDateTimeProvider
	{
		public DateTime DateTime
		{
			get { return DateTime.Now; }
		}
	}
}

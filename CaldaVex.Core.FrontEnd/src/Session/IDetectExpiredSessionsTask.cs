/*
 * Schedulable task that reports sessions found expired through the ExpiredSessionsDetected event.
 */
using CaldaVex.Core.Common.Scheduling.Tasks;
using System;

namespace CaldaVex.Core.FrontEnd.Session
{
    public interface IDetectExpiredSessionsTask<TSession> : ISchedulableTask where TSession : ISession
    {
        event EventHandler<ExpiredSessionsDetectedEventArgs<TSession>> ExpiredSessionsDetected;
    }
}

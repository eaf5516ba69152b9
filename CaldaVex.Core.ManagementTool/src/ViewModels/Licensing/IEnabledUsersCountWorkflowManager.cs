/*
 * Counts enabled users for a given Ucma adaptor configuration. Progress shows through State and
 * StateChanged, and the count is read from EnabledUsersCount.
 */
using System;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Host.Data.Configuration.Ucma;

namespace CaldaVex.Core.ManagementTool.ViewModels.Licensing
{
    internal interface IEnabledUsersCountWorkflowManager : IDisposable
    {
        event EventHandler<StateChangedEventArgs<EnabledUsersCountWorkflowState>> StateChanged;

        EnabledUsersCountWorkflowState State { get; }

        int EnabledUsersCount { get; }

        void CountEnabledUsers(IReadOnlyUcmaAdaptorConfiguration configuration);
    }
}

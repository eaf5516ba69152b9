/*
 * Moves the repository workflow forward through Inspect of a path, AssignRights and Back. It
 * exposes the current state and raises StateChanged, and it is disposable.
 */
using System;
using CaldaVex.Core.Common.Concurrency;

namespace CaldaVex.Core.ManagementTool.ViewModels.CustomPreferencesRepository
{
    internal interface ICustomPreferencesRepositoryWorkflowManager : IDisposable
    {
        event EventHandler<StateChangedEventArgs<CustomPreferencesRepositoryWorkflowState>> StateChanged;

        CustomPreferencesRepositoryWorkflowState State { get; }

        void Inspect(string customPreferencesRepositoryPath);
        void AssignRights();
        void Back();
    }
}

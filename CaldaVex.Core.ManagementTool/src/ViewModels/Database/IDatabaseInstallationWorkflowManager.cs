/*
 * Manages database installation for a connection string given to Inspect. Update, Install, the two
 * script generators and Back take no arguments, so they act on what the manager already holds.
 * Credentials and the authentication method are set through properties, and progress shows in
 * State and StateChanged.
 */
using System;
using System.Collections.Generic;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Host.Data.Configuration;

namespace CaldaVex.Core.ManagementTool.ViewModels.Database
{
    internal interface IDatabaseInstallationWorkflowManager : IDisposable
    {
        event EventHandler<StateChangedEventArgs<DatabaseInstallationWorkflowState>> StateChanged;

        bool OverrideCredentials { get; set; }
        string UserName { get; set; }
        string Password { get; set; }
        DatabaseAuthenticationMethod SelectedAuthenticationMethod { get; set; }
        DatabaseInstallationWorkflowState State { get; }

        IEnumerable<IDatabaseInstallationOperationDescription> RequiredInstallationOperations { get; }

        void Inspect(string connectionString);
        void Update();
        void Install();
        void GenerateInstallScript();
        void GenerateUpdateScript();
        void Back();
    }
}

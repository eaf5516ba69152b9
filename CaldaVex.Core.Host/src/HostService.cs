namespace CaldaVex.Core.Host
{
    using System;
    using System.ServiceProcess;

    using CaldaVex.Core.Common.Logging;

    /// <summary>
    ///     The back end as the Windows service that the management tool looks up by name (its <c>host.servicename</c>):
    ///     the service control manager (under Mono, <c>mono-service</c>) starts it as the console start does, and the
    ///     service's stop stops what the start started.
    /// </summary>
    internal sealed class HostService : ServiceBase
    {
        /// <summary>
        ///     The service's name, the one the management tool names.
        /// </summary>
        public const string Name = "CaldaVex.Core.Host";

        private Startup startup;

        public HostService()
        {
            ServiceName = Name;
        }

        /// <summary>
        ///     Starts the back end from the host's folder (a service starts in the system folder, and the configured
        ///     repository folders are relative).
        /// </summary>
        /// <exception cref="HostStartException">The back end did not start; the log says why.</exception>
        protected override void OnStart(string[] args)
        {
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            startup = new Startup();
            if (!Program.Start(startup))
            {
                startup.Dispose();
                throw new HostStartException("The back end did not start; the log says why.");
            }

            Logger.Info("Running as the service '{0}'.", ServiceName);
        }

        /// <summary>
        ///     Stops what the start started: lobby, sessions, connectors, platform.
        /// </summary>
        protected override void OnStop()
        {
            Logger.Info("Stopping the back end.");
            startup.Dispose();
            Logger.Info("The back end has stopped.");
        }
    }
}

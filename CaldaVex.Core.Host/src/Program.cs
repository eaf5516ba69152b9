namespace CaldaVex.Core.Host
{
    using System;
    using System.Configuration;
    using System.Reflection;
    using System.ServiceProcess;
    using System.Threading;

    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Host.Configuration;

    /// <summary>
    ///     The back end's start: <c>CaldaVex.Core.Host.exe</c> reads its configuration, starts, and runs until
    ///     Ctrl+C or until its standard input closes, then stops what it started; started by a service manager, it runs
    ///     as the <see cref="HostService" /> instead.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        ///     Reads the host configuration and starts the back end; when it does not start, logs why.
        /// </summary>
        /// <returns><c>true</c> when the back end has started.</returns>
        internal static bool Start(Startup startup)
        {
            try
            {
                Logger.Info("Reading the host configuration '{0}'.", AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
                var configuration = HostConfiguration.Read(ConfigurationManager.AppSettings, ConfigurationManager.ConnectionStrings);
                startup.StartAsync(configuration).GetAwaiter().GetResult();
                return true;
            }
            catch (Exception ex) when (ex is HostStartException || ex is ConfigurationErrorsException)
            {
                Logger.Error("The back end did not start. {0}", ex.Message);
                return false;
            }
            catch (Exception ex)
            {
                Logger.Error("The back end did not start.", ex);
                return false;
            }
        }

        private static int Main()
        {
            if (IsServiceStart())
            {
                Logger.Info("Starting as the service '{0}'.", HostService.Name);
                ServiceBase.Run(new HostService());
                return 0;
            }

            using (var stop = new ManualResetEventSlim())
            using (var startup = new Startup())
            {
                Console.CancelKeyPress += (sender, e) =>
                {
                    e.Cancel = true;
                    stop.Set();
                };

                if (!Start(startup))
                {
                    return 1;
                }

                new Thread(() =>
                {
                    // Standard input is only read to notice that it closes.
                    while (Console.In.Read() != -1)
                    {
                    }

                    stop.Set();
                }) { IsBackground = true, Name = "Standard input" }.Start();

                Logger.Info("Running; stop with Ctrl+C or by closing standard input.");
                stop.Wait();
                Logger.Info("Stopping the back end.");
            }

            Logger.Info("The back end has stopped.");
            return 0;
        }

        /// <summary>
        ///     Whether a service manager started the process: on Windows the service control manager, which starts it
        ///     without an interactive user; under Mono (whose <see cref="Environment.UserInteractive" /> is always false)
        ///     <c>mono-service</c>, which sets ServiceBase's internal RunService callback, the one
        ///     <see cref="ServiceBase.Run(ServiceBase)" /> hands the service to, before it calls Main.
        /// </summary>
        private static bool IsServiceStart()
        {
            if (Type.GetType("Mono.Runtime") == null)
            {
                return !Environment.UserInteractive;
            }

            return typeof(ServiceBase).GetField("RunService", BindingFlags.NonPublic | BindingFlags.Static)?.GetValue(null) != null;
        }
    }
}

namespace CaldaVex.Core.Host
{
    using System;
    using System.Configuration;
    using System.Threading;

    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Host.Configuration;

    /// <summary>
    ///     The back end's start: <c>CaldaVex.Core.Host.exe</c> reads its configuration, starts, and runs until
    ///     Ctrl+C or until its standard input closes, then stops what it started.
    /// </summary>
    internal static class Program
    {
        private static int Main()
        {
            using (var stop = new ManualResetEventSlim())
            using (var startup = new Startup())
            {
                Console.CancelKeyPress += (sender, e) =>
                {
                    e.Cancel = true;
                    stop.Set();
                };

                try
                {
                    Logger.Info("Reading the host configuration '{0}'.", AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
                    var configuration = HostConfiguration.Read(ConfigurationManager.AppSettings, ConfigurationManager.ConnectionStrings);
                    startup.StartAsync(configuration).GetAwaiter().GetResult();
                }
                catch (Exception ex) when (ex is HostStartException || ex is ConfigurationErrorsException)
                {
                    Logger.Error("The back end did not start. {0}", ex.Message);
                    return 1;
                }
                catch (Exception ex)
                {
                    Logger.Error("The back end did not start.", ex);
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
    }
}

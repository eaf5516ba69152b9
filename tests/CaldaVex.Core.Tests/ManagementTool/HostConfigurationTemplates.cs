using System;
using System.IO;

namespace CaldaVex.Core.Tests.ManagementTool
{
    /// <summary>
    /// The templates the management tool ships in its Templates folder (copied beside the test assembly).
    /// </summary>
    internal static class HostConfigurationTemplates
    {
        public static string LogConfig => Read("log.config");

        public static string WcfBindings => Read("wcfbindings.config");

        public static string WcfServices => Read("wcfservices.config");

        public static string Read(string name) => File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Templates", name));

        /// <summary>
        /// Puts the templates the host configuration writer fills into the environment, where the tool finds them.
        /// </summary>
        public static void AddTo(InMemoryConfigurationEnvironment environment)
        {
            foreach (var name in new[] { "app.config", "log.config", "wcfservices.config", "wcfbindings.config", "wcfbehaviors.config" })
            {
                environment.Files[Path.Combine("Templates", name)] = Read(name);
            }
        }
    }
}

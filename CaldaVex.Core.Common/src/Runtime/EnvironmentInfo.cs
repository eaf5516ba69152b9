using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;

namespace CaldaVex.Core.Common.Runtime
{
    /// <summary>
    /// Facts about the environment that the program runs in.
    /// </summary>
    public static class EnvironmentInfo
    {
        /// <summary>
        /// Gets the directory that the program was started from.
        /// </summary>
        public static string BaseDirectoryPath => AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// Gets the name of the user that runs the program, as <c>DOMAIN\user</c>.
        /// </summary>
        public static string LocalUserName => Environment.UserDomainName + "\\" + Environment.UserName;

        /// <summary>
        /// Gets the fully qualified domain name of this machine; the host name when the machine is in no domain.
        /// </summary>
        public static string FullyQualifiedDomainName
        {
            get
            {
                string hostName = Dns.GetHostName();
                string domainName = IPGlobalProperties.GetIPGlobalProperties().DomainName;
                if (string.IsNullOrEmpty(domainName) || hostName.EndsWith("." + domainName, StringComparison.OrdinalIgnoreCase))
                {
                    return hostName;
                }

                return hostName + "." + domainName;
            }
        }

        /// <summary>
        /// Gets the version of the entry assembly, or null when there is no entry assembly.
        /// </summary>
        public static string EntryAssemblyVersion => Assembly.GetEntryAssembly()?.GetName().Version?.ToString();

        /// <summary>
        /// Gets the informational version of the entry assembly, or null when it states none.
        /// </summary>
        public static string EntryAssemblyInformationalVersion => Assembly.GetEntryAssembly()?.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion;

        /// <summary>
        /// Gets the version of the assembly that declares a type.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>The version of the type's assembly.</returns>
        public static string GetAssemblyVersion(Type type)
        {
            AssertionHelper.NotNull(type, nameof(type));

            return type.Assembly.GetName().Version?.ToString();
        }
    }
}

namespace CaldaVex.Core.Host.Data.Configuration.Ucma
{
    using System;

    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Network;

    /// <summary>
    /// Represents active directory configuration.
    /// </summary>
    public sealed class ActiveDirectoryConfiguration
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ActiveDirectoryConfiguration"/> class.
        /// </summary>
        /// <param name="serverHostName"> The server host name an active directory connection will be attempted against. </param>
        /// <param name="serverPort"> The server port an active directory connection should be attempted against. </param>
        /// <param name="timeout"> The active directory timeout for management operations in milliseconds. </param>
        /// <param name="namingContext"> The active directory search base, if null or empty no name context should be used as the search entry point. </param>
        /// <param name="isGlobalCatalogRequired">  Whether using a global catalog port </param>
        public ActiveDirectoryConfiguration(string serverHostName, int serverPort, TimeSpan timeout, string namingContext, bool isGlobalCatalogRequired)
        {
            // Host name must be non-empty. The naming context may be empty, meaning no search
            // base, but must not be null.
            AssertionHelper.NotNullOrEmpty(serverHostName, "serverHostName");
            AssertionHelper.NotNull(namingContext, "namingContext");
            // The port is checked by NetworkAssertionHelper.ValidPort. The timeout is stored
            // without any check.
            NetworkAssertionHelper.ValidPort(serverPort, "serverPort");

            ServerHostName = serverHostName;
            ServerPort = serverPort;
            Timeout = timeout;
            NamingContext = namingContext;
            IsGlobalCatalogRequired = isGlobalCatalogRequired;
        }

        /// <summary>
        /// Gets the server host name an active directory connection will be attempted against.
        /// </summary>
        public string ServerHostName { get; }

        /// <summary>
        /// Gets the server port an active directory connection should be attempted against.
        /// </summary>
        public int ServerPort { get; }

        /// <summary>
        /// Gets the active directory timeout for management operations in milliseconds.
        /// </summary>
        public TimeSpan Timeout { get; }

        /// <summary>
        /// Gets the active directory search base, if null or empty no name context should be used as the search entry point.
        /// </summary>
        public string NamingContext { get; }

        /// <summary>
        /// Gets whether a connection should be made to the global catalog. 
        /// </summary>
        public bool IsGlobalCatalogRequired { get; }

        /// <summary>
        /// Returns a string representation of the object. 
        /// </summary>
        /// <returns> Returns a string representation of the object. </returns>
        public override string ToString()
        {
            return $"[Active Directory Configuration: Server Name='{ServerHostName}', Server Port='{ServerPort}', Timeout='{Timeout}', " +
                   $"Naming Context='{NamingContext}', Is Global Catalog Required='{IsGlobalCatalogRequired}']";
        }
    }
}

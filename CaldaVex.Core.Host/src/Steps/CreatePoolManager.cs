namespace CaldaVex.Core.Host
{
    using System;

    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.FrontEnd.UserServices;
    using CaldaVex.Core.Host.Data.Pooling;
    using CaldaVex.Core.Host.Pooling;

    /// <summary>
    ///     Part of step 5: the pool manager of a module's sessions.
    /// </summary>
    internal sealed partial class Startup
    {
        private static readonly TimeSpan PoolHeartbeatInterval = TimeSpan.FromSeconds(30);

        /// <summary>
        ///     Creates and initializes the pool manager of a module: with mobile pooling on, the mobile sessions join
        ///     the pool database that <c>MobilePoolConnectionString</c> names; otherwise this server is a pool of its own.
        /// </summary>
        /// <exception cref="HostStartException">The pool database cannot be used.</exception>
        private IPoolManager CreatePoolManager(bool isMobile)
        {
            if (!isMobile || !configuration.Mobile.PoolingEnabled)
            {
                var localPoolManager = new LocalPoolManager();
                localPoolManager.Initialize();
                return localPoolManager;
            }

            SessionPoolDbContextFactory.DisableDatabaseInitialization();
            var poolManager = new DatabasePoolManager(new SessionPoolDbContextFactory(configuration.Mobile.DatabaseConnectionString), Guid.NewGuid().ToString("N"), Environment.MachineName, PoolHeartbeatInterval);
            try
            {
                poolManager.Initialize();
            }
            catch (PoolConnectionException ex)
            {
                Logger.Error("Could not join the mobile pool.", ex);
                throw new HostStartException(string.Format("The mobile pool database cannot be used ({0}): {1}", ex.FailureReason, (ex.InnerException ?? ex).Message));
            }

            return poolManager;
        }
    }
}

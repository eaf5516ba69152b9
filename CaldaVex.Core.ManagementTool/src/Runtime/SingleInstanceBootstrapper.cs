using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;
using System.Threading;
using System.Windows;

namespace CaldaVex.Core.ManagementTool.Runtime
{
    /// <summary>
    /// Enables WPF application instances to leverage a single instance of the application that these instances share.
    /// </summary>
    /// <typeparam name="TApplication"> The type of application to the single instance application is invoked on. Must implement <see cref="ISingleInstanceApp" /> and cannot change during its execution. </typeparam>
    internal sealed class SingleInstanceBootstrapper<TApplication> : IDisposable where TApplication : Application, ISingleInstanceApp
    {
        /// <summary>
        /// The channel name suffix used by the application instance that is providing single instance services.
        /// </summary>
        private const string ChannelNameSuffix = "SingeInstanceIPCChannel";

        /// <summary>
        /// The delimiter separating segments of the unique IPC channel name.
        /// </summary>
        private const string Delimiter = ":";

        /// <summary>
        /// The well-known name of the remote service providing single instance services to application instances using remoting.
        /// </summary>
        private const string RemoteServiceName = "SingleInstanceApplicationService";

        /// <summary>
        /// The IPC protocol prefix used by application instances.
        /// </summary>
        private const string IpcProtocol = "ipc://";

        /// <summary>
        /// The globally unique identifier of this application instance within the current Windows session scoped to the current user.
        /// </summary>
        private readonly string applicationIdentifier;

        /// <summary>
        /// A value indicating whether this application instance is the first instance of the application.
        /// </summary>
        private bool isFirstInstance;

        /// <summary>
        /// The global mutex interlocking obtaining ownership of the application identifier.
        /// </summary>
        private Mutex singleInstanceMutex;

        /// <summary>
        /// The IPC channel serving remote service invocations in the event the current application instance is the first instance of the application.
        /// </summary>
        private IpcServerChannel channel;


        /// <summary>
        /// Instantiates a new, unconfigured <see cref="SingleInstanceBootstrapper{TApplication}"/> instance.
        /// </summary>
        /// <remarks> This instance must be initialized using <see cref="InitializeAsFirstInstance" />. </remarks>
        /// <param name="uniqueName"> The unique, human-readable application name. The globally unique application instance identifier is derived based on this name. </param>
        public SingleInstanceBootstrapper(string uniqueName)
        {
            AssertionHelper.NotNull(uniqueName, "uniqueName");

            // The identifier is the name followed directly by the user name, so each Windows user
            // gets a separate mutex and channel and only launches by the same user are folded into
            // one window.
            this.applicationIdentifier = uniqueName + Environment.UserName;
        }


        /// <summary>
        /// Initializes this application instance as the first instance of the application or signals the first instance of the application that another instance has been created.
        /// </summary>
        /// <remarks> This method must be called exactly once and before any other methods on this singleton are called. </remarks>
        /// <returns> A value indicating whether or not the application instance in which this method was called is the first instance of the application or otherwise has become the first instance. </returns>
        public bool InitializeAsFirstInstance()
        {
            // A non-null mutex marks an earlier call, so a second call throws instead of creating
            // another mutex and another channel.
            if (this.singleInstanceMutex != null)
            {
                throw new InvalidOperationException("Cannot initialize single instance bootstrapper as this instance has already been initialized.");
            }

            // Creating the mutex with initial ownership tells us through isFirstInstance whether
            // the named mutex already existed. The mutex is kept in a field and released only in
            // Dispose, so later launches see it as taken for as long as this instance lives.
            this.singleInstanceMutex = new Mutex(true, this.applicationIdentifier, out this.isFirstInstance);

            // The first instance listens on this name and every later instance connects to it, so
            // both sides must build it from the same identifier and suffix.
            var channelName = this.applicationIdentifier + Delimiter + ChannelNameSuffix;

            if (this.isFirstInstance)
            {
                Logger.Verbose("Initializing remoting service with channel name '{0}' as this instance is the first instance.", channelName);

                CreateRemoteService(channelName);
            }
            else
            {
                Logger.Verbose("Signaling first instance on channel name '{0}' as this instance is not the first instance.", channelName);

                // A later instance only signals and then returns false; closing itself is left to
                // the caller that reads the return value.
                SignalFirstInstance(channelName);
            }

            return this.isFirstInstance;
        }

        /// <summary>
        /// Disposes of resources owned by this instance.
        /// </summary>
        public void Dispose()
        {
            // Disposing the mutex handle lets the next launch by the same user become the first
            // instance once this process has finished with it.
            this.singleInstanceMutex?.Dispose();
            
            if (this.channel != null)
            {
                // The channel is unregistered and set to null, so a second call to Dispose does
                // nothing more to it.
                ChannelServices.UnregisterChannel(this.channel);
                this.channel = null;
            }
        }

        /// <summary>
        /// Signals the first instance of the application that this application instance has been created.
        /// </summary>
        private static void SignalFirstInstance(string channelName)
        {
            AssertionHelper.NotNull(channelName, "channelName");

            var clientChannel = new IpcClientChannel();
            // The client channel is registered only for the length of this one call, and the
            // finally block always unregisters it, even when Connect or the call throws.
            ChannelServices.RegisterChannel(clientChannel, true);

            var remoteServiceUrl = IpcProtocol + channelName + "/" + RemoteServiceName;

            Logger.Verbose("Signaling first instance by connecting to remote service URL '{0}'.", remoteServiceUrl);

            try
            {
                // Connect returns a proxy without contacting the server. If the first instance
                // cannot be reached, the failure shows up as an exception from
                // InvokeFirstInstance, and that exception is passed on to the caller.
                var proxy = (IpcRemoteService)RemotingServices.Connect(typeof(IpcRemoteService), remoteServiceUrl);
                if (proxy == null)
                {
                    Logger.Verbose("Skipping signaling remote service as no service reference could be obtained at service URL '{0}'.", remoteServiceUrl);
                }
                else
                {
                    Logger.Verbose("Signaling first instance on successfully obtained service reference at remote service URL '{0}'.", remoteServiceUrl);

                    proxy.InvokeFirstInstance();
                }
            }
            finally
            {
                ChannelServices.UnregisterChannel(clientChannel);
            }
        }

        /// <summary>
        /// Instructs the current application instance to notify the owner application instance which has been activated from this instance.
        /// </summary>
        private static void ActivateFirstInstanceCallback()
        {
            ActivateFirstInstance();
        }

        /// <summary>
        /// Instructs the current application instance to notify the owner application instance which has been activated from this instance.
        /// </summary>
        private static void ActivateFirstInstance()
        {
            // A remote call can arrive before Application.Current is set or after it is cleared.
            // In that case the request is logged and dropped.
            if (Application.Current == null)
            {
                Logger.Verbose("Abandoning activation of local first application instance as no current application instance exists.");
            }
            else
            {
                Logger.Verbose("Activating local first application instance by notifying current application instance.");

                ((TApplication)Application.Current).OnApplicationRequested();
            }
        }

        /// <summary>
        /// Creates a new remote service deferring this application instance's first instance activation to this application instance.
        /// </summary>
        /// <param name="channelName"> The well-known IPC channel name to use for signaling, including the globally unique application identifier as a prefix. </param>
        private void CreateRemoteService(string channelName)
        {
            AssertionHelper.NotNull(channelName, "channelName");

            // Only Low type filtering is allowed, because the service only receives parameterless
            // calls and needs no richer deserialization.
            var sinkProvider = new BinaryServerFormatterSinkProvider { TypeFilterLevel = TypeFilterLevel.Low };

            var properties = new Dictionary<string, string>
                                 {
                                     { "name", channelName }, 
                                     { "portName", channelName },
                                     { "exclusiveAddressUse", "false" }
                                 };

            this.channel = new IpcServerChannel(properties, sinkProvider);
            ChannelServices.RegisterChannel(this.channel, true);

            var remoteService = new IpcRemoteService();
            RemotingServices.Marshal(remoteService, RemoteServiceName);

            Logger.Info("Single instance remoting service has been initialized with channel name '{0}' and service name '{1}'.", channelName, RemoteServiceName);
        }

        /// <summary>
        /// Provides a remoting service for handling application instance requests to the first instance of the application.
        /// </summary>
        private sealed class IpcRemoteService : MarshalByRefObject
        {
            public void InvokeFirstInstance()
            {
                if (Application.Current == null)
                {
                    Logger.Verbose("Handling single instance remoting service invocation by taking no action as there is no current application instance.");
                }
                else
                {
                    Logger.Verbose("Handling single instance remoting service invocation by invoking application callback.");

                    // Remoting calls arrive on a thread-pool thread, so window work is handed to
                    // the UI dispatcher. InvokeAsync lets the caller return without waiting for
                    // the window to be activated.
                    Application.Current.Dispatcher.InvokeAsync(ActivateFirstInstanceCallback);
                }
            }

            /// <summary>
            /// Returning null gives the published object an unlimited lease, so the service still
            /// answers launches that happen long after startup.
            /// </summary>
            public override object InitializeLifetimeService()
            {
                return null;
            }
        }
    }
}

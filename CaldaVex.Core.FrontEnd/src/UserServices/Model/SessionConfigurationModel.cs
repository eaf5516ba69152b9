using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.SessionConfiguration;

namespace CaldaVex.Core.FrontEnd.UserServices.Model
{
    /// <summary>
    /// Handles changes to the ICE servers and SetUserPhoto permissions configurations by caching the required information and
    /// triggering events to propagate the changes throughout the model tree.
    /// </summary>
    internal sealed class SessionConfigurationModel : ISessionConfigurationModel
    {
        private readonly IIceServerConfigurationProvider iceServerConfigurationProvider;
        private readonly IConnector connector;
        /// <summary>
        /// Guards Dispose so unsubscribing happens only once however often Dispose is called.
        /// </summary>
        private readonly DisposalFlag disposalFlag = new DisposalFlag(nameof(SessionConfigurationModel));

        /// <summary>
        /// Creates an instance of a SessionConfigurationModel.
        /// </summary>
        /// <param name="iceServerConfigurationProvider">
        /// The <see cref="IIceServerConfigurationProvider" />.
        /// </param>
        /// <param name="connector">
        /// The <see cref="IConnector" />.
        /// </param>
        public SessionConfigurationModel(IIceServerConfigurationProvider iceServerConfigurationProvider, IConnector connector)
        {
            AssertionHelper.NotNull(iceServerConfigurationProvider, "iceServerConfigurationProvider");
            AssertionHelper.NotNull(connector, "connector");

            this.iceServerConfigurationProvider = iceServerConfigurationProvider;
            this.connector = connector;

            // Subscribing before reading the current configuration means an update arriving in
            // between is still handled rather than lost.
            this.iceServerConfigurationProvider.ConfigurationUpdated += OnIceServersConfigurationUpdated;
            IceServersConfigurations = this.iceServerConfigurationProvider.GetIceServerConfigurations();

            // CanSetUserPhoto stays false until the connector first raises this event; no initial
            // value is read.
            this.connector.SetUserPhotoPermissionChanged += OnSetUserPhotoPermissionChanged;
        }

        /// <summary>
        /// Notifies when the ICE servers configuration has been updated.
        /// </summary>
        public event EventHandler<EventArgs> IceServersConfigurationUpdated;

        /// <summary>
        /// Notifies when the ability to set the user photo has been updated.
        /// </summary>
        public event EventHandler<EventArgs> SetUserPhotoPermissionUpdated;

        /// <summary>
        /// Gets the ICE servers configuration.
        /// </summary>
        public IEnumerable<IceServerConfiguration> IceServersConfigurations { get; private set; }

        /// <summary>
        /// Gets whether or not the client has permission to set the user photo.
        /// </summary>
        public bool CanSetUserPhoto { get; private set; }

        /// <summary>
        /// Disposes any resources the <see cref="SessionConfigurationModel"/> may be holding.
        /// </summary>
        public void Dispose()
        {
            // TrySet succeeds only on the first call, making repeated Dispose calls no-ops.
            if (!disposalFlag.TrySet())
            {
                return;
            }

            iceServerConfigurationProvider.ConfigurationUpdated -= OnIceServersConfigurationUpdated;
            connector.SetUserPhotoPermissionChanged -= OnSetUserPhotoPermissionChanged;
        }

        /// <summary>
        /// Handles the underlying ICE server configuration provider reporting that the ice servers configuration has been updated,
        /// and propagates the change by triggering its <see cref="IceServersConfigurationUpdated" /> event.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="eventArgs">
        /// The <see cref="EventArgs" />.
        /// </param>
        private void OnIceServersConfigurationUpdated(object sender, EventArgs eventArgs)
        {
            var oldConfiguration = IceServersConfigurations;
            // The provider is read again rather than taken from the event, so the stored list
            // always matches the provider's latest value.
            IceServersConfigurations = iceServerConfigurationProvider.GetIceServerConfigurations();
            Logger.Info(
                "ICE servers configuration has changed from '{0}' to '{1}'. The change will be propagated.",
                oldConfiguration.Any() ? string.Join(", ", oldConfiguration) : "<none>",
                IceServersConfigurations.Any() ? string.Join(", ", IceServersConfigurations) : "<none>"
            );
            
            // Raised even when the old and new lists are equal; listeners must tolerate repeated
            // notifications.
            EventUtilities.SafeRaise(this, ref IceServersConfigurationUpdated, EventArgs.Empty);
        }

        /// <summary>
        /// Handles the underlying connector reporting that set user photo permission has been updated,
        /// and propagates the change by triggering its <see cref="SetUserPhotoPermissionUpdated" /> event.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="setUserPhotoPermissionChangedEventArgs">
        /// The <see cref="SetUserPhotoPermissionChangedEventArgs" />.
        /// </param>
        private void OnSetUserPhotoPermissionChanged(object sender, SetUserPhotoPermissionChangedEventArgs setUserPhotoPermissionChangedEventArgs)
        {
            var previousValue = CanSetUserPhoto;
            CanSetUserPhoto = setUserPhotoPermissionChangedEventArgs.CanSetUserPhoto;
            Logger.Info(
                "Set user photo permission has changed from '{0}' to '{1}'. The change will be propagated.",
                previousValue,
                CanSetUserPhoto
            );
            
            // Raised on every notification from the connector, even when the value is unchanged,
            // e.g. false to false.
            EventUtilities.SafeRaise(this, ref SetUserPhotoPermissionUpdated, EventArgs.Empty);
        }
    }
}

namespace CaldaVex.Core.FrontEnd.UserServices.Model
{
    using System;
    using System.Collections.Generic;
    using Protocol.Model.SessionConfiguration;

    /// <summary>
    /// Holds session-level settings that can change while the session runs, each with its own
    /// change event.
    /// </summary>
    internal interface ISessionConfigurationModel : IDisposable
    {
        /// <summary>
        /// Occurs when the Ice servers configuration for the session has changed.
        event EventHandler<EventArgs> IceServersConfigurationUpdated;


        /// <summary>
        /// Raised when the CanSetUserPhoto permission changes.
        /// </summary>
        event EventHandler<EventArgs> SetUserPhotoPermissionUpdated;

        /// <summary>
        /// Gets the session current Ice servers configurations
        /// </summary>
        IEnumerable<IceServerConfiguration> IceServersConfigurations { get; }


        /// <summary>
        /// Whether the local user may set their own photo for this session.
        /// </summary>
        bool CanSetUserPhoto { get; }

    }
}

namespace CaldaVex.Core.FrontEnd.UserServices.Model
{
    using System;
    using System.Security.Claims;

    using Collaboration.Connectors;
    using Collaboration.Model.Users;

    using Common.Concurrency;

    /// <summary>
    /// An in-memory representation of the user services login session state.
    internal interface ISessionStateModel : IDisposable
    {
        /// <summary>
        /// Occurs when the session state changes.
        event EventHandler<StateChangedEventArgs<UserServicesSessionState>> StateChanged;

        /// <summary>
        /// Gets the local user identifier.
        string LocalUserId { get; }

        /// <summary>
        /// Gets the user services session identifier.
        string SessionId { get; }

        /// <summary>
        /// Gets the current session state.
        UserServicesSessionState State { get; }

        /// <summary>
        /// Gets the platform connector supported modalities.
        SupportedModalities SupportedModalities { get; }

        /// <summary>
        /// Tears down this session and resets it to a state where it can be logged on again.
        void LogOff();

        /// <summary>
        /// Log on to user services using the specified tokens.
        /// <param name="claimsIdentity">The identity claims to log on with.</param>
        /// <param name="presenceState">The initial presence state.</param>
        void LogOn(ClaimsIdentity claimsIdentity, PresenceState? presenceState);

        /// <summary>
        /// Register this session as a persistent observer.
        void RegisterPersistentObserver();

        /// Unregister this session as a persistent observer.
        void UnregisterPersistentObserver();
    }
}

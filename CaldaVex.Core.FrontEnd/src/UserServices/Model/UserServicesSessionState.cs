namespace CaldaVex.Core.FrontEnd.UserServices.Model
{
    /// <summary>
    /// Describes the various states of a <see cref="SessionStateModel"/>.
    internal enum UserServicesSessionState
    {
        /// <summary>
        /// The session has not been logged onto.
        Initial,

        /// <summary>
        /// The session is in the process of logging on.
        LoggingOn,

        /// <summary>
        /// The session is logged on, but still having profiles loaded.
        ProfileLoading,

        /// <summary>
        /// The session is logged on.
        LoggedOn,

        /// <summary>
        /// The session is in the process of handling a disconnect.
        HandlingDisconnection,

        /// <summary>
        /// The session is in the process of logging off.
        LoggingOff,

        /// <summary>
        /// The session has been logged off.
        Disconnected,

        /// <summary>
        /// The session has been disposed.
        Disposed,
    }
}

namespace CaldaVex.Core.FrontEnd.UserServices.Model
{
    /// <summary>
    /// Describes the various states of a <see cref="ClientPreferencesModel"/>.
    internal enum PreferencesModelState
    {
        /// <summary>
        /// The preferences model has not been initialized.
        Initial,

        /// <summary>
        /// The preferences model is in the process of loading preferences.
        Initializing,

        /// <summary>
        /// The preferences model has been initialized.
        Initialized,

        /// <summary>
        /// The preferences model has been disposed.
        Disposed,
    }
}
